/*
 * Shows one jackpot task row with a claim button whose behavior depends on the task's limit type.
 * InitData selects the task data by id and registers four event handlers through the owning panel.
 * For the continue-time type, a click plays a rewarded ad before requesting the reward, and Update
 * refreshes the button every frame to show a countdown. The left-time type only opens a stock-out
 * popup, and other types request the reward directly. Jackpot-done, timeout and lock events
 * carrying a matching port id claim the task, mark it rewarded, or move the row on to the next
 * task.
 */
namespace SydaTia.Game
{
    using Ixberex;
    using UnityEngine;
    using UnityEngine.UI;
    
    public class CreditMoreChanceItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TitleTxt;
        [SerializeField] private Text m_LimitTxt;
        [SerializeField] private Button m_GetBtn;
        [SerializeField] private Text m_ButtonTxt;

        /// <summary>
        /// Swapped for the next task's data after a matching jackpot-done event, so one row can
        /// step through consecutive task ids.
        /// </summary>
        private CreditJPTaskData m_JPData;
        private AbstractPanel m_Panel;

        private void Awake()
        {
            m_GetBtn.onClick.AddListener(OnGetBtnClick);
        }

        private void OnGetBtnClick()
        {
            if (m_JPData.MConf.limitType == LimitTypes.ContinueTime)
            {
                if (CustomExtensions.IsAdReady("Reward0"))
                {
                    // The ad callback first broadcasts CheckActAdShow, which reaches the
                    // OnCreditTaskTrigger handlers and refreshes their rows, then requests this
                    // task's reward.
                    CustomExtensions.PlayAd("ActDaily", bo =>
                    {
                        TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger,
                            CreditTaskType.CheckActAdShow);
                        m_JPData.RequestReward();
                    }, "Reward0", "MainReward");
                }
                else
                {
                    TSingleton<FloatMessage>.S.ShowMsg("视频还未准备好");
                }
            }
            else if (m_JPData.MConf.limitType == LimitTypes.LeftTime)
            {
                TMonoSingleton<UIMgr>.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel,
                    null, "活动太火爆啦！库存不足！敬请期待！");
            }
            else
            {
                m_JPData.RequestReward();
            }
            // Runs after whichever branch was taken, so the row redraws right after the click.
            UpdateUI();
        }

        public void InitData(int taskid, AbstractPanel panel)
        {
            m_Panel = panel;
            // InitData must run before any click or frame, because the handlers and Update read
            // m_JPData directly.
            m_JPData = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[taskid];
            RegisterInterestEvent();
            UpdateUI();
        }

        private void RegisterInterestEvent()
        {
            // Handlers are registered through the owning panel's RegisterEvent, and each InitData
            // call registers them again.
            m_Panel.RegisterEvent(CreditEventID.OnJackPotActDone,
                OnJackpotActDone);
            m_Panel.RegisterEvent(CreditEventID.OnCreditTaskTrigger,
                OnCreditTaskTrigger);
            m_Panel.RegisterEvent(CreditEventID.OnCreditRequestTimeout,
                OnCreditRequestTimeout);
            m_Panel.RegisterEvent(CreditEventID.OnCreditLockChance,
                OnCreditLockChance);
        }

        private void OnCreditRequestTimeout(int key, params object[] param)
        {
            // Both the broadcast port id and this item's port id must equal the ad task's port id,
            // so only the row currently holding the ad task acts on a timeout.
            if (param != null && param.Length > 0
                              && param[0].ToString().Equals(DataClassHandler<CreditJackpotData>.data.m_ADTask.portId))
            {
                if (m_JPData.portId == DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
                {
                    m_JPData.GetReward();
                    TSingleton<FloatMessage>.S.ShowMsg("获得" + m_JPData.m_title);
                }
            }
        }

        /// <summary>
        /// A lock for the ad task marks the item holding that task as claimed, which disables its
        /// button.
        /// </summary>
        private void OnCreditLockChance(int key, params object[] param)
        {
            if (param != null && param.Length > 0
                              && param[0].ToString().Equals(DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
                              && m_JPData.portId == DataClassHandler<CreditJackpotData>.data.m_ADTask.portId)
            {
                m_JPData.rewarded = true;
                UpdateUI();
            }
        }

        private void OnCreditTaskTrigger(int key, params object[] param)
        {
            UpdateUI();
        }

        private void OnJackpotActDone(int key, params object[] param)
        {
            if (param == null || param.Length == 0)
                return;
            // Only the row whose port id matches the first argument claims the reward; a null or
            // empty argument list is ignored.
            if (param[0].ToString() != m_JPData.portId) return;
            m_JPData.GetReward();
            TSingleton<FloatMessage>.S.ShowMsg("获得" + m_JPData.m_title);
            // Below task id 36 the row moves on to the next id and redraws, so task 12 becomes
            // task 13. At 36 or above it keeps showing the claimed task.
            if (m_JPData.m_Taskid < 36)
            {
                m_JPData = DataClassHandler<CreditJackpotData>.data.GetCreditJPTaskDatas()[m_JPData.m_Taskid + 1];
                UpdateUI();
            }
            UpdateUI();
        }
        
        private void UpdateUI()
        {
            m_TitleTxt.text = m_JPData.m_title;
            m_LimitTxt.text = m_JPData.m_Des;
            m_GetBtn.interactable = GetBtnState();
            // Left-time and other non-ad types pick the claimed or claim label from the rewarded
            // flag; the ad type hands off to UpdateADUI.
            if (m_JPData.MConf.limitType == LimitTypes.LeftTime)
            {
                m_ButtonTxt.text = m_JPData.rewarded ? "已领取" : "领取";
            }
            else if (m_JPData.MConf.limitType == LimitTypes.ContinueTime)
            {
                UpdateADUI();
            }
            else
            {
                m_ButtonTxt.text = m_JPData.rewarded ? "已领取" : "领取";
            }
        }

        public bool GetBtnState()
        {
            // Claimable only when the task is completed and not yet rewarded.
            return m_JPData.completed && !m_JPData.rewarded;
        }

        void Update()
        {
            // Runs every frame for the ad type so the countdown text stays current.
            if (m_JPData.MConf.limitType == LimitTypes.ContinueTime)
            {
                UpdateADUI();
            }
        }
        
        public void UpdateADUI()
        {
            // With no chance left, the text tells the player to come back tomorrow and the button
            // keeps the state UpdateUI gave it. An uncompleted task whose handler allows
            // continuing is made interactable even though GetBtnState is false, so the player can
            // start the ad; otherwise the button shows the remaining time.
            if (m_JPData.hasChance)
            {
                m_GetBtn.interactable = GetBtnState();
                if (!m_JPData.completed)
                {
                    if (m_JPData.handler.m_CanContinue)
                    {
                        m_ButtonTxt.text = "领取";
                        m_GetBtn.interactable = true;
                    }
                    else
                    {
                        m_ButtonTxt.text = m_JPData.handler.GetRemainTimeStr();
                    }
                }
                else if (m_JPData.completed && !m_JPData.rewarded)
                {
                    m_ButtonTxt.text = "领取";
                }
                else
                {
                    m_ButtonTxt.text = "领取";
                }
            }
            else
            {
                m_ButtonTxt.text = "明天再来";
            }
        }
    }
}
