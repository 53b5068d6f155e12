using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Mission manager: submits the rewards that tasks ask for, applies a verified mission's local
    /// effect, counts the daily tasks and keeps the server's mission values.
    /// </summary>
    public class CreditTaskMgr : TSingleton<CreditTaskMgr>
    {
        private const string SIGN_MISSION = "sign_";

        private CreditGameParamValidator m_GameParamValidator = new GameParamValidator();

        /// <summary>
        /// Jackpot task and prize missions asked for through OnCreditTaskRewardGet and not yet
        /// answered, once per request.
        /// </summary>
        private List<string> m_JackpotMissions = new List<string>();

        /// <summary>
        /// Each mission's bonus as the server's mission info gives it.
        /// </summary>
        private Dictionary<string, int> m_ServerValues = new Dictionary<string, int>();

        public CreditGameParamValidator gameParamValidator => m_GameParamValidator;

        #region Init
        /// <summary>
        /// Runs once at start-up, after the credit data is loaded.
        /// </summary>
        public void Init()
        {
            EventSystem.S.Register(CreditEventID.OnCreditTaskRewardGet, OnTaskRewardGet);
            EventSystem.S.Register(CreditEventID.OnCreditMissionVerified, OnMissionVerified);
            EventSystem.S.Register(CreditEventID.OnCreditUserInfoFetched, OnUserInfoFetched);
            EventSystem.S.Register(CreditEventID.OnCreditMissionInfoFetched, OnMissionInfoFetched);
        }
        #endregion

        /// <summary>
        /// 0 until the server's mission info has arrived, so callers fall back to the table.
        /// </summary>
        public int GetSignServerValue(string serverId)
        {
            int value;
            return m_ServerValues.TryGetValue(serverId, out value) ? value : 0;
        }

        /// <summary>
        /// A mission that was refused or got no answer releases whatever waits on it.
        /// </summary>
        public void HandleMissionFailed(int code, string missionId)
        {
            Log.w(string.Format("mission {0} failed: {1}", missionId, code));
            m_JackpotMissions.Remove(missionId);
            EventSystem.S.Send(CreditEventID.OnCreditRequestTimeout, missionId);
        }

        private void OnUserInfoFetched(int key, params object[] args)
        {
            CreditServerMgr.S.GetMissionInfo();
        }

        private void OnMissionInfoFetched(int key, params object[] args)
        {
            var info = (CreditHttpPortData.Get_Mission_Info.DataReceive)args[0];
            if (info.data.missions == null)
                return;

            foreach (var mission in info.data.missions)
            {
                m_ServerValues[mission.id] = mission.bonus;
            }
        }

        private void OnTaskRewardGet(int key, params object[] args)
        {
            string missionId = args[0].ToString();
            m_JackpotMissions.Add(missionId);
            CreditServerMgr.S.MissionSubmit(missionId);
        }

        private void OnMissionVerified(int key, params object[] args)
        {
            var data = (CreditHttpPortData.Mission_Submit.SubData)args[0];
            if (m_GameParamValidator.HandleGameItemMission(data))
                return;

            CreditLocalData localData = DataClassHandler<CreditLocalData>.data;
            // A verified sign mission signs today, unless today is already signed.
            if (data.mission_id.StartsWith(SIGN_MISSION))
            {
                if (!localData.signData.isGetDaily())
                {
                    localData.signData.DoSign();
                    EventSystem.S.Send(CreditEventID.OnCreditDoSign);
                }
                return;
            }

            // A daily task's claim moves it on to its next tier.
            foreach (CreditDailyTaskRecorder recorder in localData.taskData.GetDailyMap().Values)
            {
                if (recorder.portId == data.mission_id)
                {
                    recorder.GetRewards();
                    recorder.CheckProgress();
                    EventSystem.S.Send(CreditEventID.OnCreditTaskRewardVerified);
                    return;
                }
            }

            // Jackpot draws, tasks and prizes finish on OnJackPotActDone; the record id lets a
            // drawn coin reward be doubled.
            if (m_JackpotMissions.Remove(data.mission_id) || TDCreditJackpotItemTable.GetServerConf(data.mission_id) != null)
            {
                EventSystem.S.Send(CreditEventID.OnJackPotActDone, data.mission_id, data.record_id);
            }
        }
    }
}
