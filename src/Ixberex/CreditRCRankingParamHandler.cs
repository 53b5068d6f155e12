/*
 * Supplies a list of ranking entries built from the "rank_params" remote config entry, whose
 * payload lists users with a name and a coin string. A successful response is saved whole to
 * PlayerPrefs, parsed, converted by ExtractParams, and announced with
 * OnCreditRemoteConfFetched_Ranking. GetRankDatas falls back to that saved text when no list has
 * been built yet, so a response saved in an earlier run can fill the list before the new fetch
 * completes.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCRankingParamHandler : CreditRCHandler
    {
        private List<CreditRankPanel.RankData> m_LstRankDatas;
        private RankParamsResponse m_Data;

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchParams(channelId);
        }

        private void FetchParams(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("rank_params", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                Debug.Log(response.Text);
                var resObj = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    // The full envelope is saved rather than just data.v, because GetRankDatas
                    // parses it with the same two steps used here.
                    PlayerPrefs.SetString("remote_conf_rankingusers", response.Text);
                    m_Data = JsonMapper.ToObject<RankParamsResponse>(resObj.data.v);
                    ExtractParams();
                    EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_Ranking);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        public void ExtractParams()
        {
            try
            {
                // An empty user list leaves any earlier list untouched. A null f_users throws
                // inside the try and is only logged.
                if (m_Data == null || m_Data.f_users.Count == 0)
                {
                    return;
                }

                // The list instance is cleared and reused rather than replaced, so a reference
                // that GetRankDatas returned earlier sees the new entries.
                if (m_LstRankDatas == null)
                {
                    m_LstRankDatas = new List<CreditRankPanel.RankData>();
                }
                else
                {
                    m_LstRankDatas.Clear();
                }

                m_Data.f_users.ForEach((p) => { m_LstRankDatas.Add(new CreditRankPanel.RankData(p.name, p.coins, "")); });
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        /// <summary>
        /// Returns null when nothing has been fetched and nothing usable is stored. The saved text
        /// is read only while the list is still null, so a list that has already been built is
        /// never overwritten here.
        /// </summary>
        public List<CreditRankPanel.RankData> GetRankDatas()
        {
            if (m_LstRankDatas == null)
            {
                var rank = PlayerPrefs.GetString("remote_conf_rankingusers", "");
                if (!string.IsNullOrEmpty(rank))
                {
                    var resObj = JsonMapper.ToObject<RemoteConfResponse>(rank);
                    if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                    {
                        m_Data = JsonMapper.ToObject<RankParamsResponse>(resObj.data.v);
                        ExtractParams();
                    }
                }
            }

            return m_LstRankDatas;
        }

        public class RankParamsResponse
        {
            public List<RankUserItem> f_users { set; get; }
        }

        public class RankUserItem
        {
            public string name { set; get; }
            public string coins { set; get; }
        }
    }
}
