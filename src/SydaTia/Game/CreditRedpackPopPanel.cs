/*
 * Offers a red packet that opens after a rewarded ad. Each opening hides the close button and
 * shows it again after 2 scaled seconds, cancelling any earlier pending timer; disabling the panel
 * cancels it too. When the ad callback runs, a combo time is added and the looping open animation
 * is shown. 0.8 seconds later, the red packet panel opens on top with the coin amount for the
 * red-packet scene, and this panel closes.
 */
namespace SydaTia.Game
{
    using Ixberex;
    using UnityEngine;
    using UnityEngine.UI;

    public class CreditRedpackPopPanel : AbstractPanel
    {

        [SerializeField]
        Button m_OPenPackButton;
        [SerializeField]
        Spine.Unity.SkeletonGraphic m_Anim;
        [SerializeField]
        Button m_BtnClose;
        /// <summary>
        /// Id of the pending close-button timer; it is cancelled only when above 0.
        /// </summary>
        int timerShow;
        protected override void OnUIInit()
        {
            m_OPenPackButton.onClick.AddListener(OnOpenPackButtonClick);
            m_BtnClose.onClick.AddListener(CloseSelfPanel);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            m_BtnClose.gameObject.SetActive(false);
            m_Anim.gameObject.SetActive(false);
            m_OPenPackButton.gameObject.SetActive(true);
            if (timerShow > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(timerShow);
            }
            timerShow = TMonoSingleton<Timer>.S.Post2Scale(i =>
            {
                m_BtnClose.gameObject.SetActive(true);
            }, 2);
        }

        void OnOpenPackButtonClick()
        {
            CustomExtensions.PlayAd("OpenBag", b =>
            {
                DataClassHandler<GameData>.data.gamingData.AddComboTimes();
                m_OPenPackButton.gameObject.SetActive(false);
                // The close button stays hidden through the 0.8 seconds before this panel closes,
                // even if the 2-second timer has already shown it.
                m_BtnClose.gameObject.SetActive(false);
                m_Anim.gameObject.SetActive(true);
                m_Anim.Skeleton.SetSlotsToSetupPose();
                m_Anim.startingAnimation = "animation";
                m_Anim.startingLoop = true;
                TMonoSingleton<Timer>.S.Post2Scale(i =>
                {
                    TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>
                        (CreditUI.CreditRedpackPanel, null, PlayerInfoMgr.GetCoinByTable(CoinScene.Redpag));
                    CloseSelfPanel();
                }, 0.8f);
            }, "Reward0", "MainReward");
        }
        private void OnDisable()
        {
            if (timerShow > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(timerShow);
            }
        }
    }
}
