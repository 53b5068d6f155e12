/*
 * Holds a remote on/off switch, two daily time windows and a coin amount for a timed task, fetched
 * on each Init. Init runs the base setup, then starts an asynchronous request through the shared
 * remote-config manager, and the reply's data.v string is parsed as JSON into TimeTaskInfo. Until
 * that succeeds, or if it fails, the getters return fixed default windows and zero coins, and
 * canShowTimeTask is false.
 */
using UnityEngine;
using Ixberex;
using SydaTia.Game;
using LitJson;

namespace Ixberex {
    /// <summary>
    /// 定时任务时间配置
    /// </summary>
    public class CreditRCTimeTaskHandler : CreditRCHandler {

        /// <summary>
        /// Null until a fetch succeeds; every getter checks it and falls back to its default.
        /// </summary>
        private TimeTaskInfo m_Data;

        public string startTime1 {
            get {
                if(m_Data != null) {
                    return m_Data.start_time1;
                }
                return "11:30";
            }
        }
        public string endTime1 {
            get {
                if(m_Data != null) {
                    return m_Data.end_time1;
                }
                return "13:30";
            }
        }

        public string startTime2 {
            get {
                if(m_Data != null) {
                    return m_Data.start_time2;
                }
                return "17:30";
            }
        }

        public string endTime2 {
            get {
                if(m_Data != null) {
                    return m_Data.end_time2;
                }
                return "19:30";
            }
        }

        public int coinNum {
            get {
                if(m_Data != null) {
                    return m_Data.coin_num;
                }
                return 0;
            }
        }

        public bool canShowTimeTask {
            get {
                // Requires both a fetched config and open equal to exactly 1; any other value, or
                // no fetch yet, hides the task.
                return m_Data != null && m_Data.open == 1;
            }
        }

        public override void Init(string channelId) {
            base.Init(channelId);

            FetchTimeTaskConfig(channelId);
        }


        /// <summary>
        /// Init always passes its own channel id, so the default applies only to calls made without
        /// an argument.
        /// </summary>
        private void FetchTimeTaskConfig(string channelId = "All") {
            Proyecto26.RestClient.Request(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("timetaskconfig", channelId)).Then(response => {
                if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error)) {
                    RemoteConfResponse rcResponse = JsonMapper.ToObject<RemoteConfResponse>(response.Text);

                    // A successful reply with an empty data.v leaves any earlier m_Data in place;
                    // only a non-empty value replaces it.
                    if(rcResponse != null && rcResponse.success && !string.IsNullOrEmpty(rcResponse.data.v)) {
                        m_Data = JsonMapper.ToObject<TimeTaskInfo>(rcResponse.data.v);
                        
                    }
                } else {
                    Debug.LogError(response.StatusCode + " >>> " + response.Error);
                }
            }, reject => {
                Debug.LogError(reject.Message);
            }).Catch(e=> {
                Debug.LogError(GetType().Name + " remote conf :" + e.Message);
            });
        }


        /// <summary>
        /// Property names match the JSON keys inside data.v, which JsonMapper maps by name.
        /// </summary>
        public class TimeTaskInfo {
            public int open { get; set; }
            public string start_time1 { get; set; }
            public string end_time1 { get; set; }
            public string start_time2 { get; set; }
            public string end_time2 { get; set; }
            public int coin_num { get; set; }
        }
    }
}
