/*
 * Notice panel whose confirm button grants one draw and takes the player to the jackpot panel.
 */
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditGetPiecePanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnConfirm;
        [SerializeField] private Button m_BtnBg;

        protected override void OnUIInit()
        {
            m_BtnConfirm.onClick.AddListener(OnGoToDraw);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        void OnGoToDraw()
        {
            // The enter flag is saved only the first time, so the activity_enter analytics event
            // fires once per save.
            if (CreditJPInfoMgr.data.m_HvEnterDraw_Lv4Panel == 0)
            {
                CreditJPInfoMgr.data.m_HvEnterDraw_Lv4Panel = 1;
                CreditJPInfoMgr.data.SetDataDirty();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("activity_enter", null);
            }
            CreditJPInfoMgr.data.AddDrawnCount(1);
            // This panel and its mask close before the jackpot panel opens.
            CloseSelfPanel();
            CloseDependPanel<EngineUI>(EngineUI.MaskPanel);
            TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditJackpotPanel);
        }
    }
}
