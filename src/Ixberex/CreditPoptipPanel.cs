/*
 * Shows a reusable tip dialog whose title, description and button label come from the open
 * arguments. Optional confirm and close callbacks are wrapped so they run and then the dialog
 * closes. The background button always just closes, and every close path also closes the mask
 * panel opened on entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Ixberex
{
	public class CreditPoptipPanel : AbstractPanel
	{

		[SerializeField]
		private Button m_BtnClose;

        [SerializeField]
        private Button m_BtnConfirm;

        [SerializeField]
        private Button m_BtnBg;

        [SerializeField] private Text m_TxtTitle;

        [SerializeField] private Text m_TxtDesc;

        [SerializeField] private Text m_TextBtn;

        protected override void OnUIInit()
		{
            // The background listener is added once at UI init because it never changes between
            // opens.
            m_BtnBg.onClick.AddListener(OnClickClose);
		}

		protected override void OnPanelOpen(params object[] args)
		{
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // When arguments exist, indexes 0 to 2 must be strings; index 3 is an optional confirm
            // Action and index 4 an optional close Action.
            if (null != args && args.Length > 0)
			{
				m_TxtTitle.text = (string) args[0];
				m_TxtDesc.text = (string) args[1];
                m_TextBtn.text = (string)args[2];
				if (args.Length > 3)
                {
                    Action confirmCallback = (Action)args[3];
                    // Listeners are cleared before each add because the panel is reused, so
                    // callbacks from an earlier open would otherwise also fire.
                    m_BtnConfirm.onClick.RemoveAllListeners();
                    m_BtnConfirm.onClick.AddListener(() =>
                    {
                        // The caller's callback runs before the dialog closes, so it still sees
                        // the dialog open.
                        confirmCallback();
                        OnClickClose();
                    });
				}
				else
                {
                    m_BtnConfirm.onClick.RemoveAllListeners();
                    m_BtnConfirm.onClick.AddListener(OnClickClose);
				}

                if (args.Length > 4)
                {
                    Action closeCallback = (Action)args[4];
                    m_BtnClose.onClick.RemoveAllListeners();
                    m_BtnClose.onClick.AddListener(() =>
                    {
                        closeCallback();
                        OnClickClose();
                    });
				}
				else
				{
                    m_BtnClose.onClick.RemoveAllListeners();
                    m_BtnClose.onClick.AddListener(OnClickClose);				}

			}
		}

		/// <summary>
		/// Also closes the mask dependency, so the confirm, close and background paths all remove
		/// it together.
		/// </summary>
		private void OnClickClose()
		{
			CloseSelfPanel();
            this.CloseDependPanel<EngineUI>(EngineUI.MaskPanel); 
		}
	}
}
