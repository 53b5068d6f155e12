/*
 * Holds two integers read from the remote config under a constructor-supplied key and exposes them
 * as ctrUpStart and ctrUpDuration, with defaults of 4 and 6. Init starts the request, and the
 * values change only when a successful payload holds at least two "|"-separated integers.
 */
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCCtrUpHandler : CreditRCHandler
    {
        public int ctrUpStart => m_CtrUpStart;

        public int ctrUpDuration => m_CtrUpDuration;

        private string m_CtrUpKey = "ctrup_frequency";

        private int m_CtrUpStart = 4;

        private int m_CtrUpDuration = 6;

        public CreditRCCtrUpHandler(string key)
        {
            m_CtrUpKey = key;
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchCTRFrequency(channelId);
        }

        private void FetchCTRFrequency(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get(m_CtrUpKey, channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    var fre = Helper.String2ListInt(resObj.data.v, "|");
                    // Order matters: the first value is the duration and the second is the start,
                    // so "8|3" gives duration 8 and start 3. A single value keeps both defaults,
                    // values after the second are ignored, and no event is sent.
                    if (fre.Count > 1)
                    {
                        m_CtrUpDuration = fre[0];
                        m_CtrUpStart = fre[1];
                    }
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }
    }
}
