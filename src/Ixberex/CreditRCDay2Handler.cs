/*
 * Reads an on/off flag from the remote config under a constructor-supplied key; isOpenDay2 is true
 * only when the parsed value is exactly 1. The flag stays 0, which reads as closed, until a
 * successful response arrives, and no event is raised when it changes.
 */
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCDay2Handler : CreditRCHandler
    {
        public bool isOpenDay2 => m_Open == 1;

        private string m_Key = "day_2_open";
        private int m_Open = 0;

        public CreditRCDay2Handler(string key)
        {
            m_Key = key;
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchDay2Open(channelId);
        }

        private void FetchDay2Open(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get(m_Key, channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    // A payload that is not an integer makes int.Parse throw, and the flag keeps
                    // its previous value.
                    m_Open = int.Parse(resObj.data.v);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }
    }
}
