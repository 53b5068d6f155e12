/*
 * Collects the name and ID number for a withdrawal and sends the request to the credit server.
 * Before sending it checks that a wechatId is bound, that both fields are filled and that the
 * agreement toggle is on, in that order. The mission id to submit comes from the first open
 * argument. The bind area is hidden once a wechatId exists, and the account's nickname and
 * portrait are shown instead.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWithdrawCommitPanel : AbstractPanel
    {
        [SerializeField]
        private Button m_BtnWithdraw;
        [SerializeField]
        private Button m_BtnBack;
        [SerializeField]
        private InputField m_InputName;
        [SerializeField]
        private InputField m_InputID;


        /// <summary>
        /// Taken from args[0] on open and passed unchanged to WithdrawRequest and the analytics
        /// event.
        /// </summary>
        private string m_MissionId;


        [SerializeField]
        private Text m_TxtWechat;
        [SerializeField]
        private NetImageView m_Portrait;
        [SerializeField]
        private Button m_BtnBind;


        [SerializeField]
        private Button m_BtnRead;
        [SerializeField]
        private GameObject m_GoBind;
        [SerializeField]
        private Toggle m_TogRead;

        private int clickTimes;

        protected override void OnUIInit()
        {
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
            m_BtnBack.onClick.AddListener(OnClickBack);
            m_BtnBind.onClick.AddListener(OnClickBind);
            m_BtnRead.onClick.AddListener(OnClickRead);

            
        }
        protected override void OnPanelOpen(params object[] args)
        {
            // A mask panel is opened with this panel as a dependency.
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);

            if (args != null && args.Length > 0)
            {
                // If no argument is given, the id from the previous opening is kept.
                m_MissionId = args[0].ToString();
            }

            UpdateWithDrawWayUI();

            // The agreement toggle starts checked on every open, so the agreement check only stops
            // a user who turns it off.
            m_TogRead.isOn = true;
            clickTimes = 0;
        }

        private void OnClickBack()
        {
            CloseSelfPanel();
        }

        private void OnClickRead()
        {
            Application.OpenURL(CreditHttpConfig.cooperAgreement);
        }

        private void OnClickBind()
        {
            // Login starts only when no wechatId is stored. With one already bound the button does
            // nothing.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                TSingleton<WeShareMgr>.S.Login(LoginType.Wechat);


                
            }
        }

        private void OnClickWithdraw()
        {
            // Each failed check shows a float message and returns before anything is sent.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                TSingleton<FloatMessage>.S.ShowMsg("请先绑定微信账号！");
                return;
            }
            if (string.IsNullOrEmpty(m_InputName.text) || string.IsNullOrEmpty(m_InputID.text))
            {
                TSingleton<FloatMessage>.S.ShowMsg("姓名或身份证号不能为空");
                return;
            }

            if (m_TogRead.isOn == false)
            {
                TSingleton<FloatMessage>.S.ShowMsg("请先阅读并同意结算协议！");
                return;
            }

            // The connect panel is opened on top before the request is sent, so it is already
            // showing while the request runs.
            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditServerConnectPanel);

            // Sends the mission id, both typed fields, the app's product name, and a remark built
            // from the stored userId.
            TSingleton<CreditServerMgr>.S.WithdrawRequest(m_MissionId, m_InputName.text, m_InputID.text, Application.productName, $"提现活动_{DataClassHandler<CreditLocalData>.data.userId}");

            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("withdraw_commit", m_MissionId);
        }

        public void UpdateWithDrawWayUI()
        {
            // An empty wechatId shows the bind area. Otherwise the text shows the stored nickname
            // and the portrait loads from headImgurl.
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                m_TxtWechat.gameObject.SetActive(false);
                m_GoBind.gameObject.SetActive(true);
            }
            else
            {
                m_TxtWechat.gameObject.SetActive(true);
                m_GoBind.gameObject.SetActive(false);

                m_Portrait.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
                string nickname = DataClassHandler<CreditLocalData>.data.nickname;

                m_TxtWechat.text = nickname;
            }
        }
    }
}
