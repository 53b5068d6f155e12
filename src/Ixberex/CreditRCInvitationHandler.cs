/*
 * Holds two invitation requirements, a count and a coin amount, with defaults of 5 and 50000 that
 * stay in effect until the "invite_need" remote config entry is fetched successfully. Init starts
 * the request, and the response handler expects a "|"-separated pair of integers.
 */
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCInvitationHandler : CreditRCHandler
    {
        private int m_InviteCountNeed = 5;

        private int m_InviteCoinNeed = 50000;

        public int inviteCountNeed => m_InviteCountNeed;

        public int inviteCoinNeed => m_InviteCoinNeed;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchInviteNeeds(channelId);
        }

        private void FetchInviteNeeds(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("invite_need", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    var needs = Helper.String2ListInt(resObj.data.v, "|");
                    // A payload such as "3|20000" sets count 3 and coins 20000. With fewer than
                    // two values, both defaults are kept and OnCreditRemoteConfFetched_InviteNeed
                    // is not raised; values after the second are ignored.
                    if (needs.Count > 1)
                    {
                        m_InviteCountNeed = needs[0];
                        m_InviteCoinNeed = needs[1];
                        EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_InviteNeed);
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
