/*
 * Shows a single entry button that opens the credit main panel as a top panel with no arguments.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditTopEntryPanel : AbstractPanel
	{

		[SerializeField]
		private Button m_BtnEnter;

		protected override void OnUIInit()
		{
			m_BtnEnter.onClick.AddListener(OnClickEnter);
		}

		protected override void OnPanelOpen(params object[] args)
		{
		}

		private void OnClickEnter()
		{
			// Passes null arguments, so the main panel opens with its default state.
			TMonoSingleton<UIMgr>.S.OpenTopPanel(CreditUI.CreditMainPanel, null);
		}
	}
}
