/*
 * Fetches the "act_params" remote config entry for a channel and keeps the parsed entry level and
 * initial chance. Init runs the base setup and then starts an asynchronous request, so until a
 * successful response is handled both properties return fallback values. On success the payload
 * string in data.v is parsed as JSON a second time. The initial chance is then pushed into the
 * jackpot data as its daily supply, and OnCreditRemoteConfFetched_Act is raised so listeners can
 * read the new values.
 */
using LitJson;
using Proyecto26;
using UnityEngine;
using SydaTia.Game;

namespace Ixberex
{
    public class CreditRCActivityHandler : CreditRCHandler
    {
        private ActParamsResponse m_Data;

        /// <summary>
        /// Returns -1 until a response has been parsed.
        /// </summary>
        public int entryLvl
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.entry_lvl;
                }
                else
                {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Falls back to 8, the same value SetInitActChance uses when given null data.
        /// </summary>
        public int init_chance
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.init_chance;
                }
                else
                {
                    return 8;
                }
            }
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchActParams(channelId);
        }

        private void FetchActParams(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("act_params", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    m_Data = JsonMapper.ToObject<ActParamsResponse>(resObj.data.v);
                    // Runs only after a successful fetch; if the request fails, nothing is written
                    // to the jackpot data here.
                    SetInitActChance(m_Data);
                    EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_Act);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        private void SetInitActChance(ActParamsResponse data)
        {
            DataClassHandler<CreditJackpotData>.data.SetDailySupply(data == null ? 8 : data.init_chance);
        }

        public class ActParamsResponse
        {
            public int entry_lvl { set; get; }
            public int init_chance { set; get; }
        }
    }
}
