/*
 * Daily rewards panel with one sign-in reward entry and two time-window reward entries. Opening
 * the panel registers an ad-click handler, shows a top ad sized from the view's anchored Y and
 * fills in the UI. The sign reward comes from the sign table or a server value. The window times
 * come from remote config, and a server-time request decides which window buttons are active. All
 * three go buttons close this panel and open the credit task panel. Closing hides the ad.
 */
using System;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class DailyRewardsPanel : AbstractAnimPanel
    {
        [SerializeField]private Button m_BtnClose;

        [SerializeField] private AdMixViewView m_ADView;

        //签到相关
        [SerializeField] private Button m_BtnGoSign;
        [SerializeField] private Button m_BtnGoMid;
        [SerializeField] private Button m_BtnGoNight;
        [SerializeField] private Text m_TxtSignRewardsShow;
        [SerializeField] private Text m_TxtMidRewardsShow;
        [SerializeField] private Text m_TxtNightRewardsShow;

        [SerializeField] private GameObject m_GoFalse1;
        [SerializeField] private GameObject m_GoFalse2;
        [SerializeField] private GameObject m_GoFalse3;
        
        [SerializeField] private GameObject m_GoTime1;
        [SerializeField] private GameObject m_GoTime2;
        [SerializeField] private Text m_TxtMidTimeShow;
        [SerializeField] private Text m_TxtNightTimeShow;
        
        /// <summary>
        /// These defaults are overwritten from remote config in InitUI before the server-time
        /// callback reads them.
        /// </summary>
        private string startTime1 = "11:30";
        private string endTime1 = "13:30";
        private string startTime2 = "17:30";
        private string endTime2 = "19:30";

        /// <summary>
        /// Filled with a window's start and end, giving for example "11:30~13:30" on the second
        /// line.
        /// </summary>
        private string txtFormat = "开放时间\n{0}~{1}";
        
        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnGoSign.onClick.AddListener(onClickGo);
            m_BtnGoMid.onClick.AddListener(onClickGo);
            m_BtnGoNight.onClick.AddListener(onClickGo);
            
            m_ADView.BindAdInterface("DailyMixView");
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen();
            RegisterEvent(SDKEventID.OnMixViewViewClicked, OnClick);
            // Casting to int truncates toward zero before the absolute value is taken. For
            // example, -120.7 becomes 120, which is passed as the ad height.
            var yPos = Mathf.Abs((int) m_ADView.GetComponent<RectTransform>().anchoredPosition.y);
            m_ADView.ShowAd(width: 0, height: yPos, position: TaurusXAdSdk.Api.AdPosition.Top);

            
            InitUI();
        }

        void InitUI(){
                //计算签到
                TDCreditSign sign =  TDCreditSignTable.GetData(DataClassHandler<CreditLocalData>.data.signData.signId+1);
                // The reward uses the table entry after the stored signId. A server value above
                // zero wins; otherwise the entry's coinsCount is used. If there is no entry, 0 is
                // shown.
                int icount = 0;
                if (sign != null)
                {
                    icount = TSingleton<CreditTaskMgr>.S.GetSignServerValue(sign.serverID) > 0
                        ? TSingleton<CreditTaskMgr>.S.GetSignServerValue(sign.serverID)
                        : sign.coinsCount;
                }

                m_TxtSignRewardsShow.text = icount.ToString();
                // The go button and the m_GoFalse1 marker take opposite states from isGetDaily, so
                // exactly one of them is visible.
                m_BtnGoSign.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.signData.isGetDaily());
                m_GoFalse1.gameObject.SetActive(DataClassHandler<CreditLocalData>.data.signData.isGetDaily());

                startTime1 = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.startTime1;
                endTime1   = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.endTime1;
                startTime2 = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.startTime2;
                endTime2   = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.endTime2;
                // When time tasks are disabled, both window groups are hidden and no server time
                // is requested.
                if (TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.canShowTimeTask)
                {
                    m_GoTime1.SetActive(true);
                    m_GoTime2.SetActive(true);                   
                    m_TxtMidRewardsShow.text = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.coinNum.ToString();
                    m_TxtNightRewardsShow.text = TSingleton<CreditRemoteConfMgr>.S.timeTaskHandler.coinNum.ToString();

                    // The visibility of the window buttons is set only in this callback, once
                    // server time arrives. "000" is appended to the timestamp string, and the
                    // resulting time is shifted eight hours forward before it is checked. Inside
                    // the window the go button shows. Outside it, the button hides, the m_GoFalse2
                    // marker shows and the opening hours are written.
                    TSingleton<CreditServerMgr>.S.GetServerTime(() =>
                    {
                        //时间判断                                               
                        if (IsInTimeSpan(startTime1,endTime1,(CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp+"000").AddHours(8))))
                        {
                            m_BtnGoMid.gameObject.SetActive(true);
                            m_GoFalse2.SetActive(false);                       
                        }
                        else
                        {
                            m_BtnGoMid.gameObject.SetActive(false);
                            m_GoFalse2.SetActive(true);
                             m_TxtMidTimeShow.text = string.Format(txtFormat,startTime1,endTime1);
                        }
                                             
                        // The second window is checked on its own, so both, one or neither button
                        // can be active.
                        if (IsInTimeSpan(startTime2,endTime2,(CustomExtensions.GetTimeFromTimestamp(TSingleton<CreditServerMgr>.S.ServerTimestamp+"000").AddHours(8))))
                        {                     
                            m_BtnGoNight.gameObject.SetActive(true);                           
                            m_GoFalse3.SetActive(false);                          
                        }
                        else
                        {
                            m_BtnGoNight.gameObject.SetActive(false);
                            m_GoFalse3.SetActive(true);
                             m_TxtNightTimeShow.text = string.Format(txtFormat,startTime2,endTime2);
                        }
                        
                    }, null);
                }
                else
                {
                    m_GoTime1.SetActive(false);
                    m_GoTime2.SetActive(false);
                }
        }

        /// <summary>
        /// Hides the ad on click unless the top panel is CreditUI.CreditRedpackPanel.
        /// </summary>
        void OnClick(int key, params object[] param)
        {
            var topPanel = TMonoSingleton<UIMgr>.S.FindTopPanel<int>();
            if (topPanel == (int)CreditUI.CreditRedpackPanel) return;
            m_ADView.HideAd();
        }

        protected override void OnClose()
        {
            // The ad is hidden before the base close logic runs.
            m_ADView.HideAd();
            base.OnClose();
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }

        private void OnClickClose()
        {
            CloseSelfPanel();
           
        }
        
        /// <summary>
        /// This handler is shared by all three go buttons. It closes this panel first, then opens
        /// the credit task panel.
        /// </summary>
        private void onClickGo()
        {
            CloseSelfPanel();
            TMonoSingleton<UIMgr>.S.OpenPanel<CreditUI>(CreditUI.CreditTaskPanel);
        }
        
        bool  IsInTimeSpan(string startTime,string endTime,DateTime time)
        {
            // DateTime.Parse on a time such as "11:30" yields today's date at that time, and only
            // TimeOfDay is kept. A malformed string makes Parse throw FormatException. Both bounds
            // are exclusive: in 11:30–13:30, 12:00 passes while 11:30 and 13:30 fail. If start is
            // later than end, no time qualifies.
            TimeSpan ts1 = DateTime.Parse(startTime).TimeOfDay;
            TimeSpan ts2 = DateTime.Parse(endTime).TimeOfDay;
            TimeSpan ts = time.TimeOfDay;
            if(ts > ts1 && ts < ts2)
            {
                return true;
            }
            return false;
        }
       
    }
}
