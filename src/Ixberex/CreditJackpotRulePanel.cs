/*
 * Shows the rule text on top of a mask and closes itself on back; opening turns literal "\n"
 * sequences and "<br>" tags in the text into real line breaks.
 */
namespace Ixberex
{
	using SydaTia.Game;
	using System;
	using UnityEngine;
	using UnityEngine.UI;

	public class CreditJackpotRulePanel : AbstractPanel
	{
		[SerializeField] Button m_BtnBack = null;
		[SerializeField] Text m_TxtRule = null;

		protected override void OnUIInit()
		{
			m_BtnBack.onClick.AddListener(OnClickBack);
		}

		protected override void OnPanelOpen(params object[] args)
		{
			OpenDependPanel<EngineUI>(EngineUI.MaskPanel, -1);
			// The replaced text is written back, so later openings find nothing left to replace.
			m_TxtRule.text = m_TxtRule.text.Replace("\\n", "\n");
			m_TxtRule.text = m_TxtRule.text.Replace("<br>", "\n");
		}

		private void OnClickBack()
		{
			CloseSelfPanel();
		}
	}
}
