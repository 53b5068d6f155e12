/*
 * Holds the player's saved credit state: points, cash, daily bonus counters, account fields and
 * one sub-object each for achievements, tasks, wheel, withdraw, sign-in and draw. Every piece
 * reports its changes to the static recorder on CreditLocalInfoMgr, whose constructor loads the
 * data and then enables auto-save. Points are kept twice, as the stored string strPt and as a
 * BigInteger rebuilt from it on load; each point change rewrites both and sends OnCreditPtUpdate.
 * UpdateNetData overwrites the account fields and points from a server user record.
 */
using System;
using SydaTia.Game;
using Log = SydaTia.Game.Log;

namespace Ixberex
{
    public class CreditLocalData : IDataClass
    {
        /// <summary>
        /// Stored text form of the point total; m_PtCount is parsed from it.
        /// </summary>
        public string strPt = "0";

        private BigInteger m_PtCount;

        public double cash;

        public bool isShared = false;

        public int bonusCount = 0;
        public int dropBonusCount = 0;
        public int popBonusCount = 0;

        public string lastPlayDateStr;

        public string announcementId = "";

        public void ClearHasADSign()
        {
            hasADSign = 0;
            SetDataDirty();
        }

        public void GetADSign()
        {
            hasADSign = 1;
            SetDataDirty();
        }

        public CreditAchieveData achievementData;
        public CreditDailyTaskData taskData;
        public CreditWheelData wheelData;
        public CreditWithdrawData withdrawData;
        public CreditSignData signData;
        public CreditDrawData drawData;

        public string userId;
        public string nickname;
        public string deviceId;
        public string wechatId;
        public string inviteCode;
        public string headImgurl;
        public string wechat_appid;
        public string wxnickname;

        public int hasJoinTimeTask1; // 参与 9：30 任务.
        public int hasJoinTimeTask2; // 参与 10：30 任务.

        public int hasADSign; // 激励视频看过了.

        public void ClearHasJoinTimeTask()
        {
            hasJoinTimeTask1 = 0;
            hasJoinTimeTask2 = 0;
            SetDataDirty();
        }

        /// <summary>
        /// True records the first time task and false records the second.
        /// </summary>
        public void GetTimeTaskPrize(bool am)
        {
            if (am)
                hasJoinTimeTask1 = 1;
            else
                hasJoinTimeTask2 = 1;
            SetDataDirty();
        }

        public static CreditLocalData data => DataClassHandler<CreditLocalData>.data;
        public static CreditLocalData Instance => DataClassHandler<CreditLocalData>.data;

        /// <summary>
        /// Ties the object to the shared recorder before any setter can mark it dirty.
        /// </summary>
        public CreditLocalData()
        {
            SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            strPt = "0";
            m_PtCount = new BigInteger(strPt);
            achievementData = new CreditAchieveData();
            taskData = new CreditDailyTaskData();
            wheelData = new CreditWheelData();
            withdrawData = new CreditWithdrawData();
            signData = new CreditSignData();
            drawData = new CreditDrawData();
            // This runs last because it calls into drawData and taskData, which must already
            // exist.
            ResetDailyParams();
        }

        public override void OnDataLoadFinish()
        {
            m_PtCount = new BigInteger(strPt);

            // Sub-objects missing from the loaded save are created fresh, and then each is
            // attached to the shared recorder. Only achievements, tasks and withdraw items get
            // InitAll.
            if (achievementData == null)
                achievementData = new CreditAchieveData();

            if (taskData == null)
                taskData = new CreditDailyTaskData();

            if (wheelData == null)
                wheelData = new CreditWheelData();

            if (withdrawData == null)
                withdrawData = new CreditWithdrawData();

            if (signData == null)
                signData = new CreditSignData();

            if (drawData == null)
                drawData = new CreditDrawData();

            // An empty announcement id gets a fixed default value.
            if (String.IsNullOrEmpty(announcementId))
            {
                announcementId = "202002071";
            }

            achievementData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            achievementData.InitAll();
            taskData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            taskData.InitAll();
            wheelData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            withdrawData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            withdrawData.InitAll();
            signData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
            drawData.SetDirtyRecorder(CreditLocalInfoMgr.dataDirtyRecorder);
        }

        public void ResetData()
        {
            InitWithEmptyData();
        }

        public void AddPtCount(BigInteger count)
        {
            // The total is clamped at zero: 50 plus -80 gives -30, which is stored as 0 with strPt
            // "0".
            m_PtCount += count;

            if (m_PtCount < 0)
                m_PtCount = 0;

            strPt = m_PtCount.ToString();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);

            SetDataDirty();
        }

        public void SavePostId(string val)
        {
            announcementId = val;
            SetDataDirty();
        }

        public void SetPtCount(BigInteger count)
        {
            m_PtCount = count;

            if (m_PtCount < 0)
                m_PtCount = 0;

            strPt = m_PtCount.ToString();

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);

            SetDataDirty();
        }

        public BigInteger GetPts()
        {
            // Rebuilds the cached total from strPt when the cache has no value.
            if (m_PtCount == null)
                m_PtCount = new BigInteger(strPt);
            return m_PtCount;
        }

        /// <summary>
        /// Clears per-day state: the share flag, the three bonus counters, the daily draw and task
        /// data, and both time-task flags.
        /// </summary>
        public void ResetDailyParams()
        {
            isShared = false;
            popBonusCount = dropBonusCount = bonusCount = 0;

            drawData.ResetDaily();

            taskData.ResetTask();

            ClearHasJoinTimeTask();

            SetDataDirty();
        }

        public void DoShareBonus()
        {
            // Only the first share flips the flag and saves; later calls change nothing until the
            // daily reset.
            if (!isShared)
            {
                isShared = true;
                SetDataDirty();
            }
        }

        public void DoAdBonus()
        {
            bonusCount += 1;
            SetDataDirty();
        }

        public void DoDropBonus()
        {
            dropBonusCount += 1;
            SetDataDirty();
        }

        public void DoPopBonus()
        {
            popBonusCount += 1;
            SetDataDirty();
        }

        public void UpdateNetData(CreditHttpPortData.UserData netData)
        {
            // Runs before the fields below are overwritten, because it compares the stored user
            // and WeChat ids with the incoming record.
            UploadUserId(netData);

            userId = netData.id;
            Log.e(userId);
            nickname = netData.name;
            withdrawData.hasWithdraw = netData.has_withdrawn;
            inviteCode = netData.invitation_code;
            headImgurl = netData.avatar;
            wechatId = netData.wechat_openid;
            m_PtCount = netData.coin;
            strPt = m_PtCount.ToString();
            cash = netData.cash;

            // A new account submits the initial_coin mission and logs the first-coin analytics
            // event.
            if (netData.is_new)
            {
                TSingleton<CreditServerMgr>.S.MissionSubmit("initial_coin", 0, 0, 1);
                TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_FirstGetCoin();
            }

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditPtUpdate);

            SetDataDirty();
        }

        void UploadUserId(CreditHttpPortData.UserData netData)
        {
            try
            {
                // A known user with no stored WeChat id who now receives one is only logged as a
                // binding; every other case sends a login analytics event with the server id.
                if (!String.IsNullOrEmpty(userId) && String.IsNullOrEmpty(wechatId) &&
                    !String.IsNullOrEmpty(netData.wechat_openid))
                {
                    Log.i("binding wechat in game");
                }
                else
                {
                    TMonoSingleton<DataAnalysisMgr>.S.SatoriEvt_UserLogin(netData.id, "server", "1", "");
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e.Message);
            }
        }
    }

    /// <summary>
    /// Handler for CreditLocalData. Its static recorder is shared by the data and all its
    /// sub-objects, and construction loads the data and then enables auto-save.
    /// </summary>
    public class CreditLocalInfoMgr : DataClassHandler<CreditLocalData>
    {
        public static EventSystem itemEventSystem = new EventSystem();
        public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

        public CreditLocalInfoMgr()
        {
            Load();
            EnableAutoSave();
        }
    }
}
