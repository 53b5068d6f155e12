/*
 * Shows the invite requirement for withdrawing and the player's current invite counts. On open it
 * requests the invite record, and when the reply arrives it switches the button to the withdraw
 * label once both counts reach the configured need. The rule text and the need come from remote
 * config in CreditRemoteConfMgr. The button either just closes this panel or, while the
 * requirement is unmet, also closes the withdraw panel.
 */
using DG.Tweening;
using SydaTia.Game;
using Ixberex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWithdrawConfirmPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_TxtRule;
        [SerializeField]
        private Text m_TxtInvited;
        [SerializeField]
        private Text m_TxtOK;
        [SerializeField]
        private Button m_BtnWithdraw;
        [SerializeField]
        private Button m_BtnBack;
        [SerializeField]
        private Text m_TxtButton;



        private string m_MissionId;
        /// <summary>
        /// Starts false on every open and turns true only in the invite reply handler.
        /// </summary>
        private bool m_CanWithdraw = false;

        protected override void OnUIInit()
        {
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
            m_BtnBack.onClick.AddListener(OnClickBack);
        }
        protected override void OnPanelOpen(params object[] args)
        {
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // The handler is registered before the request is sent, so the reply is not missed.
            RegisterEvent(CreditEventID.OnCreditInviteInfoFetched, OnCreditInviteInfoFetched);
            TSingleton<CreditServerMgr>.S.GetInviteRecord();
            m_CanWithdraw = false;
            m_TxtRule.text = $"邀请{TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed}位好友且每位好友在游戏中获得{TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCoinNeed}金豆即可提现";
            // Default label until the invite reply shows the requirement is met.
            m_TxtButton.text = "去邀请";

            if (args != null && args.Length > 0)
            {
                m_MissionId = args[0].ToString();
            }
        }

        private void OnClickBack()
        {
            CloseSelfPanel();
        }

        private void OnClickWithdraw()
        {
            // When the requirement is met, only this panel closes and the withdraw panel stays
            // open beneath.
            if (m_CanWithdraw)
            {
                CloseSelfPanel();
            }
            else
            {
                CloseSelfPanel();
                // Otherwise the withdraw panel is closed as well.
                TMonoSingleton<UIMgr>.S.ClosePanelAsUIID<CreditUI>(CreditUI.CreditWithdrawPanel);
            }

            

        }

        private void OnCreditInviteInfoFetched(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                CreditHttpPortData.Get_Invitation_Record.SubData subData = (CreditHttpPortData.Get_Invitation_Record.SubData)args[0];

                m_TxtInvited.text = $"您已邀请<color=#ff6701><size=48>{subData.total}</size></color>位好友";
                m_TxtOK.text = $"(达标人数：{subData.valid}人)";
                // Both the total and the valid count must reach inviteCountNeed. Example: with a
                // need of 3, total 5 and valid 2 leave the button on its invite label.
                if (subData.total >= TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed && subData.valid >= TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed)
                {
                    m_TxtButton.text = "立即提现";
                    m_CanWithdraw = true;
                }
            }
        }
    }
}
