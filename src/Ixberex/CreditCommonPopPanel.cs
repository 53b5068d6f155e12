/*
 * Popup that shows a warning message passed in when it opens, over the shared mask panel, and
 * closes itself when its back button is clicked.
 */
using System;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditCommonPopPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtWarning;

        [SerializeField] private Button m_BtnBack;

        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            if (args != null && args.Length > 0)
            {
                // If the first argument's string form is empty, the popup shows the literal text
                // null.
                m_TxtWarning.text = String.IsNullOrEmpty(args[0].ToString()) ? "null" : args[0].ToString();
            }
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }
    }
}
