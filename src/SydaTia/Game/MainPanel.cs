/*
 * Drives the main screen's header and entry buttons: it shows the player's points, a cash figure
 * derived from them, the avatar and name, and the sign, task and activity markers, and opens a
 * feature panel from each button. OnUIInit wires the buttons once. Each OnPanelOpen subscribes to
 * credit events and redraws everything from CreditLocalData and CreditRemoteConfMgr, and later
 * event handlers redraw single parts as new data arrives. Most text and visibility choices branch
 * on the SDK channel: for the channel compared against in these checks, money figures become fixed
 * words and the withdraw, activity, rank, task and draw entrances stay hidden.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Ixberex;

namespace SydaTia.Game
{
    public class MainPanel : AbstractPanel
    {
        [SerializeField] private GameObject m_ObjWithdraw;
        [SerializeField] private UnityEngine.UI.Button m_BtnPlayerInfo;
        [SerializeField] private UnityEngine.UI.Button m_BtnDraw;
        [SerializeField] private UnityEngine.UI.Button m_BtnRank;
        [SerializeField] private UnityEngine.UI.Button m_BtnInvite;
        [SerializeField] private UnityEngine.UI.Button m_BtnRule;
        [SerializeField] private UnityEngine.UI.Button m_BtnTask;
        [SerializeField] private UnityEngine.UI.Button m_BtnSign;
        [SerializeField] private Toggle m_ToggleSound;
        [SerializeField] private UnityEngine.UI.Button m_BtnCollection;
        [SerializeField] private UnityEngine.UI.Button m_BtnMine;

        [SerializeField] private Text m_TxtCoins;
        [SerializeField] private Text m_TxtUserName;
        [SerializeField] private Text m_TxtCash;
        [SerializeField] private NetImageView m_ImgPortrait;
        [SerializeField] private Image m_ImgUnSign;
        [SerializeField] private GameObject m_GoTixian;
        [SerializeField] private GameObject m_ObjRedpointTask;

        [SerializeField] private UnityEngine.UI.Button m_BtnAct;
        [SerializeField] private Image m_ImgPortraitDefualt;
        protected override void OnUIInit()
        {
            base.OnUIInit();

            // On the channel checked here the player-info button gets no listener, so clicking it
            // does nothing; on other channels it opens MyInfoPanel.
            if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
            {
                m_BtnPlayerInfo.onClick.AddListener(OnClickPlayerInfo);
            }
            m_BtnRank.onClick.AddListener(OnClickRank);
            m_BtnInvite.onClick.AddListener(OnClickInvite);
            m_BtnDraw.onClick.AddListener(OnClickDraw);
            m_BtnRule.onClick.AddListener(OnClickRule);
            m_BtnSign.onClick.AddListener(OnClickSign);
            m_BtnTask.onClick.AddListener(OnClickTask);
            m_ToggleSound.onValueChanged.AddListener(OnToggleSound);
            m_BtnAct.onClick.AddListener(OnClickAct);

            // The task red point starts hidden, and only OnCreditTaskRedPoint turns it on, from an
            // event argument.
            m_ObjRedpointTask.gameObject.SetActive(false);
        }

        int m_CurrentBuyLvl = 1;
        int m_CancelID = -1;

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);

            // These subscriptions are made on every open. OnCreditRemoteConfFetched_Entrance is
            // bound twice, so one entrance-config event refreshes both the activity and rank
            // buttons and the task and draw buttons.
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditPtUpdate, UpdatePt);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditTaskRedPoint, OnCreditTaskRedPoint);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRemoteConfFetched_Withdraw, UpdateWithdrawState);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRemoteConfFetched_Act, UpdateActState);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditInviteInfoFetched, OnCreditInviteInfoFetched);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditDoSign, UpdateSign);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditUserInfoFetched, UpdateUserInfo);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRemoteConfFetched_Entrance, UpdateEntranceState);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRemoteConfFetched_Entrance, UpdateTaskState);

            // Redraws from data already held locally, before any event arrives.
            // UpdateWithdrawState is passed Withdraw explicitly because it ignores calls whose
            // first argument names another config type.
            UpdatePt();
            UpdateSign();
            UpdateActState();
            UpdateWithdrawState(0, CreditRemoteConfType.Withdraw);
            // Unity's Toggle raises onValueChanged when isOn actually changes. If the stored sound
            // flag differs from the toggle, OnToggleSound runs here and also sets music to match
            // sound.
            m_ToggleSound.isOn = TMonoSingleton<AudioMgr>.S.isSoundEnable;

            // Runs after UpdatePt and overwrites the cash text it set. It also re-shows every
            // entrance, then applies the remote-config hiding already fetched.
            bool isShowWithDrawEntrance = !CustomExtensions.GetSDKChannel().Equals("taptap");
            m_GoTixian.SetActive(isShowWithDrawEntrance);
            m_BtnAct.gameObject.SetActive(isShowWithDrawEntrance);
            m_BtnRank.gameObject.SetActive(isShowWithDrawEntrance);
            m_BtnTask.gameObject.SetActive(isShowWithDrawEntrance);
            m_BtnDraw.gameObject.SetActive(isShowWithDrawEntrance);
            // Passing 0 runs the same handlers the config events use, so an open after the config
            // was fetched still hides closed entrances. While the handlers are null, the buttons
            // stay as set just above.
            UpdateEntranceState(0);
            UpdateTaskState(0);
            
            if (isShowWithDrawEntrance)
            {
                // Points are parsed to an int and divided as float by todayRatio, then shown with
                // two decimals and culture group separators. For example, strPt "1500" with a
                // ratio of 100 gives 15.0 and the text ￥15.00.
                m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
            }
            else
            {
                m_TxtCash.text = "奋斗";
            }
            
           

            // Avatar, name and the activity pulse are refreshed last, after visibility is settled.
            UpdateUserInfo();
            ShowAct();

            if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
            {
                // The daily rewards panel waits for a Timer delay of 2. The task-close config is
                // read when the callback runs, not now, so a config fetched during the delay still
                // counts, and a null handler keeps the panel from opening.
                TMonoSingleton<Timer>.S.Post2Scale(i =>
                {
                    if (TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler != null
                        && !TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler.isCloseTask)
                    {
                        TMonoSingleton<UIMgr>.S.OpenPanel(UIID.DailyRewardsPanel);
                    }
                }, 2);
            }
        }

        void ShowAct()
        {
            // Pops to full size, then pulses between 1.0 and 1.1 scale with no end; the pulse of an
            // earlier open is killed first.
            m_BtnAct.transform.DOKill();
            m_BtnAct.transform.DOScale(Vector3.one, 0.5f)
                .SetEase(Ease.OutBack)
                .OnComplete(() =>
                {
                    m_BtnAct.transform.DOScale(Vector3.one * 1.1f, 0.5f)
                    .SetLoops(-1, LoopType.Yoyo);
                });
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        void OnClickBuyGasNotEnough()
        {
        }


        /// <summary>
        /// Handles the withdraw config event. args[0] is turned to text and parsed back into
        /// CreditRemoteConfType, and only a Withdraw value with a loaded withdrawHandler changes
        /// anything: hasWithdraw then decides whether the player-info button can be clicked.
        /// Missing arguments or another type leave the button as it was.
        /// </summary>
        void UpdateWithdrawState(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                if (TSingleton<CreditRemoteConfMgr>.S.withdrawHandler != null &&
                CustomExtensions.GetStringEnum<CreditRemoteConfType>(args[0].ToString()) == CreditRemoteConfType.Withdraw)
                {
                    m_BtnPlayerInfo.interactable = TSingleton<CreditRemoteConfMgr>.S.withdrawHandler.hasWithdraw;
                }
            }
        }

        void UpdateUserInfo(int key = 0, params object[] args)
        {
            // The avatar URL comes straight from local data. When it is null or empty, the default
            // portrait is shown instead.
            m_ImgPortrait.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
            m_ImgPortraitDefualt.gameObject.SetActive(String.IsNullOrEmpty(m_ImgPortrait.imageUrl));
            // wxnickname is used when non-empty, otherwise nickname; the Replace changes only the
            // displayed text, not the stored name.
            var nickname = $"{(String.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wxnickname) ? DataClassHandler<CreditLocalData>.data.nickname : DataClassHandler<CreditLocalData>.data.wxnickname)}";
            m_TxtUserName.text = nickname.Replace("游客", "用户");
        }

        void UpdateActState(int key = 0, params object[] args)
        {

        }

        /// <summary>
        /// Acts only once entranceHandler exists and the channel is not the excluded one; the
        /// activity and rank buttons then follow the remote close flags. It never re-shows them on
        /// the excluded channel, where OnPanelOpen hid them.
        /// </summary>
        void UpdateEntranceState(int key, params object[] args)
        {
            if (TSingleton<CreditRemoteConfMgr>.S.entranceHandler != null && !CustomExtensions.GetSDKChannel().Equals("taptap"))
            {
                m_BtnAct.gameObject.SetActive(!TSingleton<CreditRemoteConfMgr>.S.entranceHandler.isCloseAct);
                m_BtnRank.gameObject.SetActive(!TSingleton<CreditRemoteConfMgr>.S.entranceHandler.isCloseRank);
            }
        }

        /// <summary>
        /// Task and draw buttons share the single isCloseTask flag, so this method shows or hides
        /// them together.
        /// </summary>
        void UpdateTaskState(int key, params object[] args)
        {
            if (TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler != null && !CustomExtensions.GetSDKChannel().Equals("taptap"))
            {
                m_BtnTask.gameObject.SetActive(!TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler.isCloseTask);
                m_BtnDraw.gameObject.SetActive(!TSingleton<CreditRemoteConfMgr>.S.taskCloseHandler.isCloseTask);
            }
        }

        /// <summary>
        /// args[0] must be a boxed bool. With no arguments the red point keeps its current state.
        /// </summary>
        void OnCreditTaskRedPoint(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                m_ObjRedpointTask.gameObject.SetActive((bool)args[0]);
            }
        }

        /// <summary>
        /// Shows the raw point string after a fixed label, plus the cash value computed as in
        /// OnPanelOpen. On the excluded channel both texts become fixed words and no data is read.
        /// </summary>
        void UpdatePt(int key = 0, params object[] args)
        {
            if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
            {
                m_TxtCoins.text = $"金豆:{DataClassHandler<CreditLocalData>.data.strPt}";

                m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
            }
            else
            {
                m_TxtCoins.text = "尊贵用户";
                m_TxtCash.text = "努力";
            }
            
        }

        /// <summary>
        /// Recomputes the cash text from local points only when the event carries an argument.
        /// args[0] must be an invitation-record SubData, or the cast throws.
        /// </summary>
        void OnCreditInviteInfoFetched(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                var info = (CreditHttpPortData.Get_Invitation_Record.SubData)args[0];
                if (!CustomExtensions.GetSDKChannel().Equals("taptap"))
                {
                    m_TxtCash.text = string.Format("￥{0:N2}", (float)Helper.String2Int(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio);
                }
            }
        }

        void UpdateSign(int key = 0, params object[] args)
        {
            // The unsigned marker shows while signData.isGetDaily() is false and is refreshed on
            // each sign event.
            m_ImgUnSign.gameObject.SetActive(!DataClassHandler<CreditLocalData>.data.signData.isGetDaily());
        }

        void OnClickAct()
        {
            // m_HvEnterDraw_Main works as a one-time flag. The first click sets it to 1, marks the
            // jackpot data dirty and sends the analytics event; later clicks only open the jackpot
            // panel.
            if (DataClassHandler<CreditJackpotData>.data.m_HvEnterDraw_Main == 0)
            {
                DataClassHandler<CreditJackpotData>.data.m_HvEnterDraw_Main = 1;
                DataClassHandler<CreditJackpotData>.data.SetDataDirty();
                TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("activity_entrance_click", null);
            }
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditJackpotPanel);
        }

        void OnClickPlayerInfo()
        {
            // Each entry button plays the default button sound from the const table before opening
            // its panel.
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.MyInfoPanel);
        }

        void OnClickInvite()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditInvitationPanel);
        }

        void OnClickRank()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditRankPanel);
        }

        void OnClickDraw()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditWheelPanel);
        }

        void OnClickRule()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.RulePanel);
        }

        void OnClickTask()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditTaskPanel);
        }

        void OnClickSign()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(CreditUI.CreditSignPanel);
        }

        /// <summary>
        /// One toggle drives both music and sound, so this screen cannot set them apart.
        /// </summary>
        void OnToggleSound(bool isOn)
        {
            TMonoSingleton<AudioMgr>.S.isMusicEnable = isOn;
            TMonoSingleton<AudioMgr>.S.isSoundEnable = isOn;
        }

        void OnClickShop()
        {
            TMonoSingleton<AudioMgr>.S.PlaySound(TDConstTable.QueryString(ConstType.SOUND_DEFAULT_BUTTON));
            TMonoSingleton<UIMgr>.S.OpenPanel(UIID.ShopPanel);
        }
    }
}
