/*
 * Shows the announcement text from the remote post config each time it opens. The close button
 * closes it at once without the hide animation, and OnPanelHideComplete still closes it when it is
 * hidden by other means.
 */
using Ixberex;
using Ixberex.Extension;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class PostPanel : AbstractAnimPanel
    {
        [SerializeField]
        private Button m_BtnClose;
        [SerializeField]
        private Text m_AnnounceTxt;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_AnnounceTxt.text = TSingleton<CreditRemoteConfMgr>.S.postHandler.postContent;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        void OnClickClose()
        {
            CloseSelfPanel();
        }
    }
}
