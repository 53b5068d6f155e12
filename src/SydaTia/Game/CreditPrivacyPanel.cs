/*
 * Shows the privacy consent dialog over the shared mask panel. Two buttons open the privacy and
 * user agreement links from CreditHttpConfig. Agreeing closes the panel and logs a "true"
 * analytics event, while declining shows a message and logs "false".
 */
namespace SydaTia.Game
{
    using Ixberex;
    using UnityEngine;
    using UnityEngine.UI;

    public class CreditPrivacyPanel : AbstractPanel
    {
        [SerializeField] private Button m_BtnAgree;
        [SerializeField] private Button m_BtnDisAgree;
        [SerializeField] private Button m_BtnUA;
        [SerializeField] private Button m_BtnPA;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnPA.onClick.AddListener(OnClickPA);
            m_BtnUA.onClick.AddListener(OnClickUA);
            m_BtnAgree.onClick.AddListener(OnClickAgree);
            m_BtnDisAgree.onClick.AddListener(OnClickDisAgree);
        }

        protected override void OnOpen()
        {
            base.OnOpen();
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnClickPA()
        {
            Application.OpenURL(CreditHttpConfig.privacyAgreement);
        }

        private void OnClickUA()
        {
            Application.OpenURL(CreditHttpConfig.userAgreement);
        }

        private void OnClickAgree()
        {
            CloseSelfPanel();
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CreditPrivacy", "true");
        }

        private void OnClickDisAgree()
        {
            // The panel stays open when the player declines; only OnClickAgree calls
            // CloseSelfPanel.
            TSingleton<FloatMessage>.S.ShowMsg("请您同意授权，否则无法使用本APP");
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("CreditPrivacy", "false");
        }
    }
}
