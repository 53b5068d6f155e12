/*
 * Shows the player's invitation code, the number of people invited and the coins earned from
 * invites, with buttons to copy the code or the share link, to share and to go back. On opening it
 * shows zeros and asks the server for the invite record. The reply arrives as an event that fills
 * in the real numbers, and closing the panel sends the settings-back event.
 */
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditInvitationPanel : AbstractPanel
    {
        [SerializeField] private Text m_TxtStatus;
        [SerializeField] private Text m_TxtReward;
        [SerializeField] private Text m_TxtCode;
        [SerializeField] private Text m_TxtLink;
        [SerializeField] private Button m_BtnCopyCode;
        [SerializeField] private Button m_BtnCopyLink;
        [SerializeField] private Button m_BtnShare;
        [SerializeField] private Button m_BtnBack;

        int m_Count;

        protected override void OnUIInit()
        {
            m_BtnCopyCode.onClick.AddListener(OnClickCopyCode);
            m_BtnCopyLink.onClick.AddListener(OnClickCopyLink);
            m_BtnShare.onClick.AddListener(OnClickShare);
            m_BtnBack.onClick.AddListener(OnClickBack);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            // The listener is registered before the request, so the reply already has a handler
            // when it arrives.
            RegisterEvent(CreditEventID.OnCreditInviteInfoFetched, OnCreditInviteInfoFetched);
            TSingleton<CreditServerMgr>.S.GetInviteRecord();

            m_Count = 0;

            m_TxtCode.text = string.Format("我的邀请码:{0}", CreditLocalInfoMgr.data.inviteCode);
            // These are placeholders until the record arrives. Each number is followed by a unit
            // label shrunk to size 24 with a rich-text tag, and 0.0 formats as 0.
            m_TxtStatus.text = string.Format("{0}<size=24>人</size>", 0.0);
            m_TxtReward.text = string.Format("{0}<size=24>金豆</size>", 0);
        }

        protected override void OnClose()
        {
            base.OnClose();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        void OnClickCopyLink()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(
                TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            UniClipboard.SetText(CreditHttpConfig.shareLink);
        }

        void OnClickCopyCode()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(
                TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            UniClipboard.SetText(CreditLocalInfoMgr.data.inviteCode);
        }

        void OnClickBack()
        {
            CloseSelfPanel();
        }

        void OnCreditInviteInfoFetched(int key, params object[] args)
        {
            // Without an argument the placeholders stay. Otherwise the first argument must be the
            // invite record's sub-data, or the cast throws.
            if (args != null && args.Length > 0)
            {
                var data = (CreditHttpPortData.Get_Invitation_Record.SubData) args[0];

                m_TxtStatus.text = string.Format("{0}<size=24>人</size>",
                    data.total);
                m_TxtReward.text = string.Format("{0}<size=24>金豆</size>",
                    data.bound_coin);
            }
        }

        void OnClickShare()
        {
            TMonoSingleton<CreditMgr>.S.DoShare();
        }

        /// <summary>
        /// The back key behaves like the back button and stops further handling.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickBack();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
