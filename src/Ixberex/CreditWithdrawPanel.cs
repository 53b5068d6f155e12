/*
 * Lists the withdrawal tiers as toggles, shows the point balance and its cash value, and routes a
 * withdraw tap. The first visible tier is picked by default. Each pick re-requests the invite
 * record, and the reply sets m_CanWithdraw. A tap with enough points opens the commit panel when
 * m_CanWithdraw is true, and the invite confirm panel otherwise. Tier widgets and the data list
 * are matched by position.
 */
using DG.Tweening;
using Ixberex;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditWithdrawPanel : AbstractPanel
    {
        [SerializeField]
        private Text m_TxtTokens;
        [SerializeField]
        private Text m_TxtCash;

        [SerializeField]
        private Button m_BtnReport;


        [SerializeField]
        private Button m_BtnBind;

        [SerializeField]
        private ScrollRect m_Scroll;
        [SerializeField]
        private ToggleGroup m_ToggleGroup;

        [SerializeField]
        private Button m_BtnBack;
        [SerializeField]
        private Button m_BtnWithdraw;
        [SerializeField]
        private Text m_TxtNeed;


        [SerializeField]
        private Text m_TxtWechat;
        [SerializeField]
        private NetImageView m_Portrait;

        private Toggle[] m_Toggles;
        /// <summary>
        /// Gathered once in OnUIInit. Entry i shows data entry i of lstItems.
        /// </summary>
        private CreditWithdrawItemBase[] m_WithdrawItems;

        /// <summary>
        /// The tier in use. It is null until UpdateItems or a toggle pick sets it.
        /// </summary>
        private CreditWithdrawItemBase m_CurItem;
        /// <summary>
        /// Reset on open and on each pick, and set only by the invite reply handler.
        /// </summary>
        private bool m_CanWithdraw;

        protected override void OnUIInit()
        {
            m_BtnBack.onClick.AddListener(OnClickBack);
            m_BtnWithdraw.onClick.AddListener(OnClickWithdraw);
            m_BtnReport.onClick.AddListener(OnClickReport);
            // The report button is hidden, though its click handler is still wired.
            m_BtnReport.gameObject.SetActive(false);
            m_BtnBind.onClick.AddListener(OnClickBind);
            UpdateWithDrawWayUI();

            m_WithdrawItems = m_ToggleGroup.GetComponentsInChildren<CreditWithdrawItemBase>();
            m_Toggles = m_ToggleGroup.GetComponentsInChildren<Toggle>();
            for (int i = 0; i < m_Toggles.Length; i++)
            {
                // Listeners are cleared first so OnTogglePick is attached once per toggle.
                m_Toggles[i].onValueChanged.RemoveAllListeners();
                m_Toggles[i].onValueChanged.AddListener(OnTogglePick);
            }
        }
        protected override void OnPanelOpen(params object[] args)
        {
            m_CanWithdraw = false;
            RegisterEvent(CreditEventID.OnCreditPtUpdate, UpdateToken);
            RegisterEvent(CreditEventID.OnCreditWithdrawInfoFetched, UpdateItems);
            RegisterEvent(CreditEventID.OnCreditUserInfoFetched, UpdateUI);
            RegisterEvent(CreditEventID.OnCreditInviteInfoFetched, OnCreditInviteInfoFetched);
            // Sent after the handlers are registered so the reply reaches
            // OnCreditInviteInfoFetched.
            TSingleton<CreditServerMgr>.S.GetInviteRecord();
            // Cleared so that UpdateItems below picks the first open tier as the default.
            m_CurItem = null;
            
            UpdateToken();
            UpdateItems();
            // The toggle group's height then follows its content, so the scroll view fits the
            // number of visible tiers.
            CustomExtensions.AddMissingComponent<ContentSizeFitter>(m_ToggleGroup.gameObject).verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }

        public void UpdateWithDrawWayUI()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                m_TxtWechat.gameObject.SetActive(false);
                m_BtnBind.gameObject.SetActive(true);
            }
            else
            {
                m_TxtWechat.gameObject.SetActive(true);
                m_BtnBind.gameObject.SetActive(false);

                m_Portrait.imageUrl = DataClassHandler<CreditLocalData>.data.headImgurl;
                string nickname = DataClassHandler<CreditLocalData>.data.nickname;

                m_TxtWechat.text = nickname;
            }
        }

        private void UpdateUI(int key, params object[] param)
        {
            UpdateWithDrawWayUI();
        }

        protected override void OnClose()
        {
            base.OnClose();
            // Notifies listeners of OnCreditSettingBack that this panel has closed.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditSettingBack);
        }

        private void UpdateToken(int key = 0, params object[] args)
        {
            m_TxtTokens.text = $"{DataClassHandler<CreditLocalData>.data.strPt}";
            // Cash is the point string parsed as a float and divided by todayRatio, shown to two
            // decimals. Example: "12000" with a ratio of 10000 gives ¥1.20.
            m_TxtCash.text = $"¥{float.Parse(DataClassHandler<CreditLocalData>.data.strPt) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio:N2}";
        }

        private void UpdateItems(int key = 0, params object[] args)
        {
            for (int i = 0; i < m_WithdrawItems.Length; i++)
            {
                // Widgets past the end of lstItems, or whose tier is closed, are hidden.
                if (i < DataClassHandler<CreditLocalData>.data.withdrawData.lstItems.Count && !DataClassHandler<CreditLocalData>.data.withdrawData.lstItems[i].close)
                {
                    m_WithdrawItems[i].gameObject.SetActive(true);
                    m_WithdrawItems[i].UpdateItem(i, DataClassHandler<CreditLocalData>.data.withdrawData.lstItems[i]);
                    // Only the first visible tier becomes the default, and only while nothing is
                    // picked yet.
                    if (m_CurItem == null && m_WithdrawItems[i].gameObject.activeSelf)
                    {
                        m_CurItem = m_WithdrawItems[i];
                    }
                }
                else
                {
                    m_WithdrawItems[i].gameObject.SetActive(false);
                }
            }
            // With no open tier, m_CurItem stays null and no amount is shown.
            m_TxtNeed.text = $"所需金豆 {m_CurItem?.needPt}";
        }

        /// <summary>
        /// Returns the tiers whose missionId starts with the given prefix, in list order.
        /// </summary>
        private List<CreditWithdrawItemData> GetItemDataByPrefix(string prefix)
        {
            List<CreditWithdrawItemData> items = new List<CreditWithdrawItemData>();
            for (int i = 0; i < DataClassHandler<CreditLocalData>.data.withdrawData.lstItems.Count; i++)
            {
                CreditWithdrawItemData item = DataClassHandler<CreditLocalData>.data.withdrawData.lstItems[i];
                if (item.missionId.Substring(0, prefix.Length) == prefix)
                {
                    items.Add(item);
                }
            }
            return items;
        }

        private void OnCreditInviteInfoFetched(int key, params object[] args)
        {
            if (args != null && args.Length > 0)
            {
                CreditHttpPortData.Get_Invitation_Record.SubData subData = (CreditHttpPortData.Get_Invitation_Record.SubData)args[0];

                // Meeting both invite counts allows withdrawing for any tier.
                if (subData.total >= TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed
                && subData.valid >= TSingleton<CreditRemoteConfMgr>.S.invitationHandler.inviteCountNeed)
                {
                    m_CanWithdraw = true;
                }
                else
                {
                    // Otherwise only a tier with cash 3 or less is allowed. With m_CurItem null
                    // the lifted comparison is false, so m_CanWithdraw stays false.
                    if (m_CurItem?.cash <= 3)
                    {
                        m_CanWithdraw = true;
                    }
                }
            }
        }

        private void OnTogglePick(bool isOn)
        {
            // A toggle switching off also fires this callback, and that call is ignored.
            if (isOn)
            {
                GetCurToggle();
            }
        }

        private void GetCurToggle()
        {
            // GetFirstActiveToggle may return null when no toggle is on.
            m_CurItem = m_ToggleGroup.GetFirstActiveToggle()?.GetComponent<CreditWithdrawItemBase>();
            m_TxtNeed.text = $"所需金豆 {m_CurItem.needPt}";
            // The invite check depends on the tier, so it is made again for the one picked.
            m_CanWithdraw = false;
            TSingleton<CreditServerMgr>.S.GetInviteRecord();
        }

        private void OnClickBack()
        {
            CloseSelfPanel();
        }

        private void OnClickWithdraw()
        {
            // Nothing happens while no tier is picked.
            if (m_CurItem != null)
            {
                // Whatever the cash size, the same checks run: enough points first, then
                // m_CanWithdraw picks the next panel.
                if (m_CurItem.cash <= 3)
                {
                    if (DataClassHandler<CreditLocalData>.data.GetPts() >= m_CurItem.needPt)
                    {
                        if (m_CanWithdraw)
                        {
                            // The commit panel receives the tier's missionId as its first
                            // argument.
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, m_CurItem.missionId);
                        }
                        else
                        {
                            // The confirm panel receives the tier's index instead.
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawConfirmPanel, null, m_CurItem.index);
                        }
                    }
                    else
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("金豆不足");
                    }
                }
                else
                {
                    if (DataClassHandler<CreditLocalData>.data.GetPts() >= m_CurItem.needPt)
                    {
                        if (m_CanWithdraw)
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawCommitPanel, null, m_CurItem.missionId);
                        }
                        else
                        {
                            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditWithdrawConfirmPanel, null, m_CurItem.index);
                        }
                    }
                    else
                    {
                        TSingleton<FloatMessage>.S.ShowMsg("金豆不足");
                    }
                }
            }
        }

        private void OnClickReport()
        {
            TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditPopRecordPanel);
        }

        private void OnClickBind()
        {
            if (string.IsNullOrEmpty(DataClassHandler<CreditLocalData>.data.wechatId))
            {
                TSingleton<WeShareMgr>.S.Login(LoginType.Wechat);


                
            }
        }



        /// <summary>
        /// The hardware back key behaves like the back button, and the returned result marks the
        /// key as handled.
        /// </summary>
        public override BackKeyCodeResult OnBackKeyDown()
        {
            OnClickBack();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
