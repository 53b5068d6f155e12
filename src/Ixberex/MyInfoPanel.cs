/*
 * Shows the player's account from the shared CreditLocalData. OnUIInit wires the close button, and
 * OnPanelOpen adds the dimmer, subscribes UpdateInfo to the points and user-info events, and fills
 * the texts at once.
 */
namespace Ixberex
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// The player's account: name, user id, invitation code, points and their cash value.
	/// </summary>
	public class MyInfoPanel : AbstractPanel
	{
		[SerializeField] Text m_TxtName = null;
		[SerializeField] Text m_TxtId = null;
		[SerializeField] Text m_TxtCode = null;
		[SerializeField] Text m_TxtTokens = null;
		[SerializeField] Text m_TxtCash = null;
		[SerializeField] Button m_BtnClose = null;

		protected override void OnUIInit()
		{
			m_BtnClose.onClick.AddListener(OnClickClose);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, UpdateInfo);
			RegisterEvent<CreditEventID>(CreditEventID.OnCreditUserInfoFetched, UpdateInfo);
			// Fills the texts now instead of waiting for the first event; the key argument is
			// never read.
			UpdateInfo(0);
		}

		private void UpdateInfo(int key, params object[] args)
		{
			CreditLocalData data = DataClassHandler<CreditLocalData>.data;
			m_TxtName.text = string.Format("{0}", data.nickname).Replace("游客", "用户");
			m_TxtId.text = string.Format("ID:{0}", data.userId);
			m_TxtCode.text = string.Format("邀请码:{0}", data.inviteCode);
			m_TxtTokens.text = string.Format("金豆:{0}", data.strPt);
			// Cash is points divided by today's ratio as float division, shown with two decimals:
			// 1500 points at ratio 1000 give 1.50.
			m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(data.strPt) / data.withdrawData.todayRatio);
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
		}
	}
}
