using UnityEngine;
using UnityEngine.UI;
using SydaTia.Game;
using DG.Tweening;

namespace Ixberex
{
	/// <summary>
	/// Shows the sign-in panel: on open it clears the task red point, listens for the sign-check
	/// event and sets up the sign items. The sign button submits the next sign mission only after a
	/// sign check has supplied an id, then clears that id.
	/// </summary>
	public class CreditSignPanel : AbstractAnimPanel
	{

		[SerializeField]
		private Text m_TxtTitle;

		[SerializeField]
		private Button m_BtnClose;

		[SerializeField]
		private Button m_BtnSign;

		[SerializeField]
		private CreditSignContainer m_SignContainer;

		private int m_SignId = -1;

		protected override void OnUIInit()
		{
			base.OnUIInit();
			m_BtnClose.onClick.AddListener(OnClickClose);
			m_BtnSign.onClick.AddListener(OnClickSign);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			base.OnPanelOpen(args);
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
			m_SignId = -1;
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, false);
			RegisterEvent(CreditEventID.OnCreditSignChecked, UpdateButton);
			m_SignContainer.InitItems(this);
		}

		protected override void OnClose()
		{
			base.OnClose();
		}

		private void OnClickClose()
		{
			CloseSelfPanel();
		}

		private void OnClickSign()
		{
			// m_SignId stays -1 until UpdateButton supplies one, so clicks before a check, or
			// repeated clicks, submit nothing.
			if (m_SignId >= 0)
			{
				// The mission name uses the stored sign id plus one, so a stored id of 2 submits
				// sign_3.
				TSingleton<CreditServerMgr>.S.MissionSubmit("sign_" + (DataClassHandler<CreditLocalData>.data.signData.signId + 1));
				TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_CheckIn((m_SignId + 1).ToString());
				m_SignId = -1;
			}
		}

		private void UpdateButton(int key, params object[] args)
		{
			// args[0] must be a bool for interactability and args[1] anything whose string parses
			// as an int.
			if (args != null && args.Length > 0)
			{
				m_BtnSign.interactable = (bool)args[0];
				m_SignId = int.Parse(args[1].ToString());
			}
		}
	}
}
