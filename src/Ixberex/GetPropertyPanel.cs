/*
 * Fills a reward popup from its open args and closes through either button, which ends in
 * OnCreditGetPropClosed. The double button hands the saved mission id, record id and multiple to a
 * multiplied submit, but only after a rewarded ad pays out.
 */
namespace Ixberex
{
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// Shows a jackpot reward: args are its PropertyType name, amount and multiple, then for coins
	/// the mission id and the record id that a doubling after an ad needs. Closing sends
	/// OnCreditGetPropClosed.
	/// </summary>
	public class GetPropertyPanel : AbstractPanel
	{
		[SerializeField] Text m_TxtReward = null;
		[SerializeField] Button m_BtnGet = null;
		[SerializeField] Button m_BtnDouble = null;

		private int m_Multiple;
		private string m_MissionId;
		private string m_RecordId;

		protected override void OnUIInit()
		{
			m_BtnGet.onClick.AddListener(OnClickGet);
			m_BtnDouble.onClick.AddListener(OnClickDouble);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
			m_Multiple = int.Parse(args[2].ToString());
			// Both ids are read only when five or more args arrive, so four args leave them null
			// and the double button hidden.
			m_MissionId = args.Length > 4 ? args[3].ToString() : null;
			m_RecordId = args.Length > 4 ? args[4].ToString() : null;
			m_TxtReward.text = string.Format("获得{0}{1}", args[1], GetPropertyName(args[0].ToString().GetStringEnum<PropertyType>()));
			m_BtnDouble.gameObject.SetActive(m_Multiple > 1 && !string.IsNullOrEmpty(m_RecordId));
		}

		protected override void OnClose()
		{
			base.OnClose();
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditGetPropClosed);
		}

		private string GetPropertyName(PropertyType type)
		{
			switch (type)
			{
				case PropertyType.Coin:
					return "金豆";
				case PropertyType.CoinBagPiece:
					return "金豆礼包碎片";
				case PropertyType.TvPiece:
				case PropertyType.TvSuperPiece:
					return "电视碎片";
				// Any other PropertyType shows the phone-piece name.
				default:
					return "手机碎片";
			}
		}

		private void OnClickGet()
		{
			CloseSelfPanel();
		}

		private void OnClickDouble()
		{
			// Tries "Reward0" first, or "MainReward" when that is not ready; the submit and close
			// run only once the ad was shown and its reward earned, else the panel stays open.
			CustomExtensions.PlayAd("ActDaily", click =>
			{
				TSingleton<CreditServerMgr>.S.MissionSubmitMultiple(m_MissionId, m_RecordId, m_Multiple);
				CloseSelfPanel();
			}, "Reward0", "MainReward");
		}
	}
}
