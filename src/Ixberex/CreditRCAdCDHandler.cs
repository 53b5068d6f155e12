/*
 * Holds a cooldown value read from the remote config under a key given at construction, with 40 as
 * the value until a fetch succeeds. Init starts an asynchronous request, and the response handler
 * overwrites the value only when the server reports success with a non-empty payload.
 */
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCAdCDHandler : CreditRCHandler
    {
        public int adCD => m_AdCD;

        private string m_CdKey = "fullad_cd";

        private int m_AdCD = 40;

        public CreditRCAdCDHandler(string key)
        {
            m_CdKey = key;
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchAdCD(channelId);
        }

        private void FetchAdCD(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get(m_CdKey, channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    // The payload must be a plain integer such as "30". int.Parse throws on
                    // anything else, and the previous value stays in place.
                    m_AdCD = int.Parse(resObj.data.v);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }
    }
}
