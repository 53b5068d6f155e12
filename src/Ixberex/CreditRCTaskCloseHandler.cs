/*
 * Fetches the "task_close" remote config entry and exposes isCloseTask, which is true when the
 * running app version contains any of the "|"-separated entries. Until a successful response is
 * parsed, the built-in entry in closeVersion is used instead.
 */
using System;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCTaskCloseHandler : CreditRCHandler
    {
        private TaskToggle m_Data;
        public string closeVersion
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.task_close_version;
                }
                else
                {
                    return "1.7.";
                }
            }
        }

        public bool isCloseTask
        {
            get
            {
                var c = Helper.String2ListString(closeVersion, "|");
                // This is a substring test, unlike the whole-entry matches in the other version
                // checks. An entry "2.1." matches app versions 2.1.0 and 2.1.5 but not 2.10. An
                // entry "3" matches every version that has a 3 in it.
                foreach (var a in c)
                {
                    if (Application.version.Contains(a))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchTaskClose(channelId);
        }

        private void FetchTaskClose(string channelId = "All")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("task_close", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    // data.v is a nested JSON string, which is deserialized a second time here.
                    m_Data = LitJson.JsonMapper.ToObject<TaskToggle>(resObj.data.v);
                    EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_Entrance);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        public class TaskToggle
        {
            public string task_close_version { set; get; }
        }
    }
}
