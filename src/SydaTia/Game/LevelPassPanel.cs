using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Opened when a chapter is passed (GamingPanel.OnLevelUp): its button pays the level-pass
    /// coins of the player's points band, and play goes on.
    /// </summary>
    public class LevelPassPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtCoin;
        [SerializeField] private Button m_BtnGet;

        private int m_CoinCount;

        protected override void OnUIInit()
        {
            m_BtnGet.onClick.AddListener(OnClickGet);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            m_CoinCount = PlayerInfoMgr.GetCoinByTable(CoinScene.LevelPass);
            m_TxtCoin.text = $"+{m_CoinCount}金豆";
        }

        private void OnClickGet()
        {
            TSingleton<CreditServerMgr>.S.MissionSubmit(CreditUtils.GetStagedMissionId("level_coin"), m_CoinCount, 0, 1);
            CloseSelfPanel();
        }
    }
}
