/*
 * Fetches the "AppExamine" remote config entry, whose payload is a JSON object with a
 * "|"-separated version list, and exposes isBall for the running app. Until a successful response
 * is parsed the list is "0.0.0", so isBall stays false for any other app version. On success
 * OnCreditRemoteConfFetched_Version is raised.
 */
using System;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCIOSVersionHandler : CreditRCHandler
    {
        private ActVersionResponse m_Data;
        public string version
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.version;
                }
                else
                {
                    return "0.0.0";
                }
            }
        }

        public bool isBall
        {
            get
            {
                // Compares whole entries, not prefixes. A list "2.0.1|2.0.2" matches app version
                // 2.0.2 only, never 2.0.20 or 2.0. The string is split again on every read.
                var c = Helper.String2ListString(version, "|");
                if (c.Contains(Application.version))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchAppExamine(channelId);
        }

        private void FetchAppExamine(string channelId = "ios")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("AppExamine", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    // data.v holds a nested JSON string, which is deserialized a second time here.
                    m_Data = LitJson.JsonMapper.ToObject<ActVersionResponse>(resObj.data.v);

                    EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_Version);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        public class ActVersionResponse
        {
            public string version { set; get; }
        }
    }
}
