/*
 * Reads an on/off flag from the remote config under a caller-chosen key and exposes it as
 * isOpenBanner. The flag starts at 0, so the banner reads as closed until a successful response
 * sets it, and no event is raised when it changes.
 */
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCBannerHandler : CreditRCHandler
    {
        /// <summary>
        /// Only the exact value 1 counts as open; 0, 2 or any other integer reads as closed.
        /// </summary>
        public bool isOpenBanner => m_Banner == 1;

        private string m_Key = "banner";
        private int m_Banner = 0;

        public CreditRCBannerHandler(string key)
        {
            m_Key = key;
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchBanner(channelId);
        }

        private void FetchBanner(string channelId = "all")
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
                    m_Banner = int.Parse(resObj.data.v);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }
    }
}
