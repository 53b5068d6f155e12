/*
 * Shows a record panel with the shared mask panel opened as a dependency on each open; the back
 * button closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditPopRecordPanel : AbstractPanel
	{

		[SerializeField]
		private Button m_BtnBack;

		protected override void OnUIInit()
		{
			m_BtnBack.onClick.AddListener(OnClickBack);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
		}

		private void OnClickBack()
		{
			CloseSelfPanel();
		}
	}
}
