/*
 * Shows an offline reward when the player comes back and pays it into the game token balance,
 * doubled if a rewarded ad is watched. The amount arrives as the first open argument. Both buttons
 * go through GetReward, which credits tokens and starts the hide animation, after which
 * OnPanelHideComplete closes the panel.
 */
using Ixberex;
using Ixberex.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class OfflinePanel : AbstractAnimPanel
    {
        [SerializeField]
        private Text m_TxtReward;
        [SerializeField]
        private Button m_BtnClose;
        [SerializeField]
        private Button m_BtnConfirm;
        [SerializeField]
        private Text m_TxtCount;

        private BigInteger m_Reward;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnConfirm.onClick.AddListener(OnClickConfirm);
            m_TxtCount.gameObject.SetActive(false);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            TSingleton<EventSystem>.S.Send(CreditEventID.OnOfflineBack);
            if (args != null && args.Length > 0)
            {
                // The argument is parsed as a seconds count and used as the reward one-for-one, so
                // 3600 gives a reward of 3600 before short formatting. With no argument, m_Reward
                // keeps the value from the previous open.
                long seconds = long.Parse(args[0].ToString());
                m_Reward = (int)seconds;
                m_TxtReward.text = $"+{BigIntToShortHelper.BigToShortString(m_Reward)}壕气值";
            }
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

        private void GetReward(int rate = 1)
        {
            PlayerInfoMgr.AddGameToken(m_Reward * rate);
            HideSelfWithAnim();
        }

        void OnClickConfirm()
        {
            // Only the ad callback grants the reward, at rate 2, and its argument is not checked.
            // If the callback never runs, the panel stays open.
            CustomExtensions.PlayAd("OfflineReward", (click) =>
             {
                 GetReward(2);
             }, "Reward0", "MainReward");
        }

        void OnClickClose()
        {
            GetReward(1);
        }
    }
}
