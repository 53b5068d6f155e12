/*
 * Panel where the player types an invitation code to bind, shown over the mask panel. Confirm
 * sends a non-empty code to the server, and the panel then waits for the invite-award event to
 * close itself. However the panel is closed, it sends the settings-back event.
 */
using System;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditGetInvitationPanel : AbstractPanel
    {
        [SerializeField] private InputField m_InputCode;
        [SerializeField] private Button m_BtnConfirm;
        [SerializeField] private Button m_BtnBack;

        protected override void OnUIInit()
        {
            base.OnUIInit();

            m_BtnConfirm.onClick.AddListener(OnClickConfirm);
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            RegisterEvent(CreditEventID.OnCreditInviteAward, OnCreditInviteAward);
        }

        protected override void OnClose()
        {
            base.OnClose();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        void OnClickConfirm()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(
                TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            // An empty entry just closes the panel and does not contact the server.
            if (String.IsNullOrEmpty(m_InputCode.text))
            {
                CloseSelfPanel();
                return;
            }
            TSingleton<CreditServerMgr>.S.BindInviteCode(m_InputCode.text);
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

        void OnCreditInviteAward(int key, params object[] args)
        {
            CloseSelfPanel();
        }

        /// <summary>
        /// The hardware back key acts like the back button and is marked as handled, so nothing
        /// beneath it reacts.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickBack();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
