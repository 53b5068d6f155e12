/*
 * Panel driving one slot draw. Opening shows only the Draw button and re-initialises the reels.
 * Draw spins them through SlotMgr, and once a timer callback fires it shows the reward with a Get
 * or a Withdraw button chosen by reward type. Either button claims the reward and reveals Close.
 * The slot type given on open picks the analytics event and the mission id a withdrawal uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Ixberex.Extension;
using SydaTia.Game;
using DG.Tweening;
using Ixberex;

namespace SydaTia.Game
{
    public class SlotPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_BtnClose;
        [SerializeField]
        private Button m_BtnDraw;
        [SerializeField]
        private Button m_BtnWithdraw;
        [SerializeField]
        private Button m_BtnGet;
        [SerializeField]
        private Text m_TxtTips;

        [SerializeField]
        private GameObject m_GoShowRewards;

        public GameObject[] m_ArrLight;
        /// <summary>
        /// This value is kept between openings: an open without arguments reuses the last type,
        /// which starts at 2.
        /// </summary>
        int slotType = 2;
        #region PanelMethod

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDraw.onClick.AddListener(OnClickDraw);
            m_BtnGet.onClick.AddListener(OnClickGetCoin);
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            if (args.Length > 0)
            {
                // The first argument must be a boxed int, because unboxing any other type throws
                // InvalidCastException.
                slotType = (int)args[0];
            }
            m_BtnDraw.gameObject.SetActive(true);
            m_BtnGet.gameObject.SetActive(false);
            m_BtnClose.gameObject.SetActive(false);
            m_BtnWithdraw.gameObject.SetActive(false);

            m_GoShowRewards.SetActive(false);
            m_TxtTips.text = "";

            SlotMgr.S.Init();
            if (slotType == 2)
            {
                DataAnalysisMgr.S.CustomEvent("Open_Slot_day2");
            }
            else
                DataAnalysisMgr.S.CustomEvent("Open_Slot");
        }
        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
        protected override void OnClose()
        {
            base.OnClose();
        }
        #endregion

        #region ButtonsMethod
        private void OnClickClose()
        {            
            CloseSelfPanel();
        }
        /// <summary>
        /// This flag is set for the length of a spin, so Draw clicks are ignored until the result
        /// appears.
        /// </summary>
        bool isRolling = false;
        private void OnClickDraw()
        {
            if (isRolling)
            {
                return;
            }
            PlayLightAnim();
            SlotMgr.S.Draw(slotType);
            m_BtnDraw.gameObject.SetActive(false);
            isRolling = true;
            // The result is shown from a timer callback posted with 8. Type 1 offers Withdraw,
            // type 0 offers Get, and any other type offers neither.
            Timer.S.Post2Scale((i) => {
                isRolling = false;
                ShowRewards(SlotMgr.S.curConf.type, SlotMgr.S.curConf.value);
                m_BtnWithdraw.gameObject.SetActive(SlotMgr.S.curConf.type==1);
                m_BtnGet.gameObject.SetActive(SlotMgr.S.curConf.type == 0);
            }, 8);
        }
        private void OnClickGetCoin()
        {
            m_GoShowRewards.SetActive(false);
            m_BtnGet.gameObject.SetActive(false);
            m_BtnClose.gameObject.SetActive(true);
            // The reward value is cast to int, so a fractional value such as 12.7 submits 12.
            CreditServerMgr.S.MissionSubmit("daily_dropcoin", (int)SlotMgr.S.curConf.value);
        }
        private void OnClickWithdraw()
        {
            m_GoShowRewards.SetActive(false);
            m_BtnWithdraw.gameObject.SetActive(false);
            m_BtnClose.gameObject.SetActive(true);
            // Type 2 draws always withdraw under a fixed mission id, and other types use the drawn
            // row's missionId.
            if (slotType == 2)
            {
                UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, "draw_0_3_sign", true);
            }
            else
            UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, SlotMgr.S.curConf.missionId, true);
            m_TxtTips.text = "";
        }

        private void ShowRewards(int type,float num)
        {
            m_GoShowRewards.SetActive(true);
            m_GoShowRewards.GetComponentInChildren<Text>().text = "恭喜获得" + num + (type == 1 ? "元" : "金豆");
            // Only type 1 rewards set the tip text; other types leave it empty, as it was when the
            // panel opened.
            if (type == 1)
            {             
                m_TxtTips.text = "恭喜您获得了1次现金提现机会,\n可立即使用金豆兑现!";
            }
        }
        private void PlayLightAnim()
        {
            // Each tick lights only the element at index - 1. Ticks above 14 are shifted down by
            // 14 so the sequence cycles again: 17 lights element 2. An index of 0 or one past the
            // array leaves every light off.
            Timer.S.Post2Scale((i) => {
                int index = i;
                if(index> 14)
                {
                    index -= 14;
                }
                for (int j = 0; j < m_ArrLight.Length; j++)
                {
                    m_ArrLight[j].SetActive(j == index - 1);
                }
            }, 0.2f, 28);
        }
        #endregion
    }
}
