/*
 * Offers a revive after a loss. Watching a rewarded ad revives through BallMgr; declining ends the
 * game and opens the level-failed panel.
 */
using Ixberex;
using Ixberex.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class RevivePanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_BtnRevive;
        [SerializeField]
        private Button m_BtnNo;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnRevive.onClick.AddListener(OnClickRevive);
            m_BtnNo.onClick.AddListener(OnClickClose);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen();
            // The decline button is hidden on every open and appears only after CallWithDelay with
            // 2, so at first the player sees the revive offer alone.
            m_BtnNo.gameObject.SetActive(false);
            this.CallWithDelay(() =>
            {
                m_BtnNo.gameObject.SetActive(true);
            }, 2);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        void OnClickClose()
        {
            CloseSelfPanel();
            TMonoSingleton<BallMgr>.S.GameOver();
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.LevelFailedPanel);
        }

        void OnClickRevive()
        {
            // Revival happens only in the ad callback, and the panel closes there before
            // BallMgr.Revive is called.
            CustomExtensions.PlayAd("Revive", (b) =>
            {
                CloseSelfPanel();
                TMonoSingleton<BallMgr>.S.Revive();
            }, "Reward0", "MainReward");
        }
    }
}
