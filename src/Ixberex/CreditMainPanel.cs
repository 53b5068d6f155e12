/*
 * Runs the credit hub: it shows the player's name and points and sends each button to another
 * credit panel, a share or a rewarded ad. Opening registers the point and user-info events, then
 * calls both handlers once so the labels are filled before any event arrives. A finished rewarded
 * ad grants the bonus and submits the daily video mission.
 */
namespace Ixberex
{
	using SydaTia.Game;
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class CreditMainPanel : AbstractPanel
	{
		#region Unity回调
		[SerializeField] Image m_ImgPortrait = null;
		[SerializeField] Text m_TxtName = null;
		[SerializeField] Text m_TxtTokens = null;
		[SerializeField] Button m_BtnWithdraw = null;
		[SerializeField] Button m_BtnWheel = null;
		[SerializeField] Button m_BtnJackpot = null;
		[SerializeField] Button m_BtnMoreAd = null;
		[SerializeField] Button m_BtnShare = null;
		[SerializeField] Button m_BtnAchieve = null;
		[SerializeField] Button m_BtnReport = null;
		[SerializeField] Button m_BtnBack = null;

		protected override void OnUIInit()
		{
			m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
			m_BtnWheel.onClick.AddListener(OnClickWheel);
			m_BtnJackpot.onClick.AddListener(OnClickJackpot);
			m_BtnMoreAd.onClick.AddListener(OnClickMoreAd);
			m_BtnShare.onClick.AddListener(OnClickShare);
			m_BtnAchieve.onClick.AddListener(OnClickAchievement);
			m_BtnReport.onClick.AddListener(OnClickReport);
			m_BtnBack.onClick.AddListener(OnClickBack);

			// The report button is wired but hidden at start.
			m_BtnReport.gameObject.SetActive(false);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, OnTokenUpdate);
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditUserInfoFetched, OnUserInfoUpdate);
			OnTokenUpdate(0);
			OnUserInfoUpdate(0);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}
		#endregion

		#region 事件处理
		private void OnTokenUpdate(int key, params object[] args)
		{
			m_TxtTokens.text = string.Format("{0}", DataClassHandler<CreditLocalData>.data.strPt);
		}

		private void OnUserInfoUpdate(int key, params object[] args)
		{
			string strNickname = string.Format("{0}", DataClassHandler<CreditLocalData>.data.nickname);
			// Guest nicknames are shown with "游客" (guest) replaced by "用户" (user).
			m_TxtName.text = strNickname.Replace("游客", "用户");
		}

		private void OnClickWithdraw()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawPanel);
		}

		private void OnClickWheel()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWheelPanel);
		}

		private void OnClickJackpot()
		{
			// Picks "phone" for 0 and "tv" for 1 and passes it as the jackpot panel's first
			// argument. Any other value would leave the type empty.
			int rdmType = RandomHelper.Range(0, 2);
			var jackpotType = "";
			switch (rdmType)
			{
				case 0:
					jackpotType = "phone";
					break;

				case 1:
					jackpotType = "tv";
					break;
			}

			TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditJackpotPanel, null, jackpotType);
		}

		private void OnClickMoreAd()
		{
			// The ad is offered only while bonusCount is 0 or less. Otherwise the
			// "WarningTomorrow" text from the language table is shown.
			if (DataClassHandler<CreditLocalData>.data.bonusCount <= 0)
			{
				AdDisplayer.Builder()
					.SetOnAdShowResultCallback(OnAdFinishedEvent)
					.SetForceShow(true)
					.SetPlacementID("MainReward").Show("CreditBonusReward");
			}
			else
			{
				TSingleton<FloatMessage>.S.ShowMsg(TDCreditLanguageTable.GetFormat("WarningTomorrow"));
			}
		}

		private void OnClickShare()
		{
			TMonoSingleton<CreditMgr>.S.DoShare();
		}

		private void OnClickAchievement()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditAchievementPanel);
		}

		private void OnClickBack()
		{
			CloseSelfPanel();
		}

		private void OnClickReport()
		{
			TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditPopRecordPanel);
		}

		private void OnAdFinishedEvent(bool isShowSuccess, bool isRewardSuccess, bool isClickAd, string rewardID)
		{
			// The bonus is granted and the mission submitted only when the ad both showed and
			// rewarded. Clicks alone change nothing.
			if (isShowSuccess && isRewardSuccess)
			{
				DataClassHandler<CreditLocalData>.data.DoAdBonus();
				TSingleton<CreditServerMgr>.S.MissionSubmit("daily_videoreward", 0, 0, 1);
			}
		}
		#endregion
	}
}
