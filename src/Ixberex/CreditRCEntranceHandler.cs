/*
 * Fetches the "entrance_close" remote config entry, a JSON object with two "|"-separated lists of
 * app versions, and turns them into isCloseRank and isCloseAct. Each flag is true when the running
 * Application.version appears in its list. Until a successful response is parsed, both lists fall
 * back to "0.0.0", so both flags are false unless the app version is exactly that string. On
 * success OnCreditRemoteConfFetched_Entrance is raised so listeners can check the flags again.
 */
using System;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCEntranceHandler : CreditRCHandler
    {
        private EntranceResponse m_Data;
        public string rankCloseVersion
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.rank_close_version;
                }
                else
                {
                    return "0.0.0";
                }
            }
        }

        public string actCloseVersion
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.act_close_version;
                }
                else
                {
                    return "0.0.0";
                }
            }
        }

        public bool isCloseRank
        {
            get
            {
                // Matching is by whole entry. With "1.2.0|1.3.0", an app at 1.3.0 counts as
                // closed, but 1.3.1 or 1.3 does not. The list is rebuilt from the string on every
                // read.
                var c = Helper.String2ListString(rankCloseVersion, "|");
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

        public bool isCloseAct
        {
            get
            {
                // Uses the same whole-entry rule as isCloseRank, applied to act_close_version.
                var c = Helper.String2ListString(actCloseVersion, "|");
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
            FetchEntranceClose(channelId);
        }

        private void FetchEntranceClose(string channelId = "bytedance")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("entrance_close", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    // data.v carries a second JSON document as a string, so it is deserialized
                    // separately from the envelope.
                    m_Data = LitJson.JsonMapper.ToObject<EntranceResponse>(resObj.data.v);
                    EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_Entrance);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        public class EntranceResponse
        {
            public string rank_close_version { set; get; }
            public string act_close_version { set; get; }
        }
    }
}
