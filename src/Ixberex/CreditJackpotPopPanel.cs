/*
 * Shows the reward of a finished draw with an ad view at the top of the screen, then hands the
 * reward to the property panel when the player closes it or clicks the ad. Opening reads the
 * reward id and optional mission and record ids from the arguments. Both exit paths call
 * OpenRewardPanel before closing, and closing hides the ad.
 */
namespace Ixberex
{
	using SydaTia.Game;
	using UnityEngine;
	using UnityEngine.UI;

	public class CreditJackpotPopPanel : AbstractPanel
	{
		[SerializeField] Button m_BtnClose = null;
		[SerializeField] Button m_BtnXXL = null;

		[SerializeField] Text m_TxtReward = null;
		[SerializeField] AdMixViewView m_AdView = null;
		private int m_Reward;

        private string m_missionId;
        private string m_recordId;
        protected override void OnUIInit()
        {
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnXXL.onClick.AddListener(OnOpenXXL);
            m_AdView.BindAdInterface("ActMixView");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel, -1);
            m_Reward = 0;

            if (args != null && args.Length > 0)
            {
                // args[0] is a reward id in the item table; its description is shown as the reward
                // text.
                m_Reward = int.Parse(args[0].ToString());
                m_TxtReward.text = "奖励:" + TDCreditJackpotItemTable.GetData(m_Reward).des;

                // Mission and record ids are read only when at least three arguments are given;
                // they are forwarded only for rewards whose portId is not "-1".
                if (args.Length > 2)
                {
                    m_missionId = args[1].ToString();
                    m_recordId = args[2].ToString();
                }
            }

            // The ad is placed below the top edge by the absolute vertical offset of the ad view's
            // own anchored position.
            var _height = Mathf.Abs((int)m_AdView.GetComponent<RectTransform>().anchoredPosition.y);
            m_AdView.ShowAd(0, _height, TaurusXAdSdk.Api.AdPosition.Top);

            RegisterEvent<SDKEventID>(SDKEventID.OnMixViewViewClicked, OnClickMixView);
        }

		private void OnClickClose()
		{
            OpenRewardPanel();
            CloseSelfPanel();
        }

		private void OnOpenXXL()
		{
		}

		private void XXLCallBack()
		{
			OpenRewardPanel();

			CloseSelfPanel();
		}

		/// <summary>
		/// Items flagged canDouble == 1 are passed with multiplier 2, others with 1. An amount of 0
		/// or less opens nothing.
		/// </summary>
		private void OpenRewardPanel()
		{
			TDCreditJackpotItem tbData = TDCreditJackpotItemTable.GetData(m_Reward);
			var multiple = tbData.canDouble == 1 ? 2 : 1;
            if (tbData.portId == "-1")
            {
                if (tbData.amount <= 0)
                {
                    return;
                }
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, tbData.type, tbData.amount, multiple);
            }
            else
            {
                if (tbData.amount <= 0)
                {
                    return;
                }
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.GetPropertyPanel, null, tbData.type, tbData.amount, multiple, m_missionId, m_recordId);
            }
        }

        protected override void OnClose()
        {
            m_AdView.HideAd();
        }
        /// <summary>
        /// A click on the mixed ad view follows the same reward-then-close path as the close
        /// button, after hiding the ad.
        /// </summary>
        private void OnClickMixView(int key, params object[] args)
        {
            m_AdView.HideAd();

            XXLCallBack();
        }

    }
}
