/*
 * Asks the player to confirm an account-deletion request. When the panel opens, its title, content
 * and link texts act as format templates that receive the product name, and the agree toggle's
 * state is mirrored into m_Agree. Agreeing with the toggle unchecked only shows a prompt. With it
 * checked, the panel closes, the request is sent to the credit server with the user id, and an
 * analytics event is logged. Declining closes the panel and logs a cancel event.
 */
namespace SydaTia.Game
{
    using Ixberex;
    using UnityEngine;
    using UnityEngine.UI;

    public class CreditLogoutPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnAgree;
        [SerializeField] private Button m_BtnDisAgree;
        [SerializeField] private Toggle m_ToggleOn;
        [SerializeField] private Text m_TxtTitle;
        [SerializeField] private Text m_TxtContent;
        [SerializeField] private Text m_TxtLink;
        [SerializeField] private Button m_BtnUA;

        private bool m_Agree;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnUA.onClick.AddListener(OnClickUA);
            m_BtnAgree.onClick.AddListener(OnClickAgree);
            m_BtnDisAgree.onClick.AddListener(OnClickDisAgree);
            m_ToggleOn.onValueChanged.AddListener(OnToggleOn);
            // Seeds m_Agree from the toggle's initial state, since onValueChanged reports only
            // later changes.
            m_Agree = m_ToggleOn.isOn;
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // Any {0} placeholder in these texts receives Application.productName.
            m_TxtTitle.text = string.Format(m_TxtTitle.text, Application.productName);
            m_TxtContent.text = string.Format(m_TxtContent.text, Application.productName);
            m_TxtLink.text = string.Format(m_TxtLink.text, Application.productName);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnClickUA()
        {
            Application.OpenURL(CreditHttpConfig.logoutAgreement);
        }

        private void OnClickAgree()
        {
            if (!m_Agree)
            {
                TSingleton<FloatMessage>.S.ShowMsg("请您确认阅读协议,或者点击取消退出");
                return;
            }
            CloseSelfPanel();
            // The success message is shown from the server callback, after the panel has already
            // closed.
            TSingleton<CreditServerMgr>.S.StoreUserData("user_logout_request", DataClassHandler<CreditLocalData>.data.userId,
                data =>
                {
                    TSingleton<FloatMessage>.S.ShowMsg("帐号注销申请已成功提交");
                });
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CreditLogout", DataClassHandler<CreditLocalData>.data.userId);
        }

        private void OnClickDisAgree()
        {
            CloseSelfPanel();
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CreditLogout", "cancel");
        }

        private void OnToggleOn(bool isOn)
        {
            m_Agree = isOn;
        }
    }
}
