/*
 * Fetches the "common_params" remote config entry, a JSON object that holds a drop limit and a
 * "|"-separated list of ratio dampings. Init seeds the dampings from CreditDefine before the
 * request, and dropLimit falls back to 3 while no response has been parsed. On success the nested
 * payload is parsed and SetRatioDampings replaces the built-in dampings when the list has entries.
 * Then OnCreditRemoteConfFetched_Common is raised.
 */
using System;
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCCommonParamHandler : CreditRCHandler
    {
        private float[] m_RatioDampings;
        private CommonParamsResponse m_Data;

        public float[] ratioDampings => m_RatioDampings;

        public int dropLimit
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.drop_limit;
                }
                else
                {
                    return 3;
                }
            }
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            m_RatioDampings = CreditDefine.CREDIT_COINRANDOM_DAMPINGS;
            FetchParams(channelId);
        }

        private void FetchParams(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("common_params", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    m_Data = JsonMapper.ToObject<CommonParamsResponse>(resObj.data.v);
                    // Runs before the event is sent, so listeners that read ratioDampings already
                    // see the updated array.
                    SetRatioDampings();
                    EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_Common);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        /// <summary>
        /// Splits ratio_damp on "|" into floats. An empty result keeps the current array. Any
        /// exception is logged and also leaves the current array in place, and the caller still
        /// raises the fetched event afterwards.
        /// </summary>
        private void SetRatioDampings()
        {
            try
            {
                if (m_Data == null)
                {
                    return;
                }
                var dampings = Helper.String2ListFloat(m_Data.ratio_damp, "|");
                if (dampings.Count > 0)
                {
                    m_RatioDampings = dampings.ToArray();
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        public class CommonParamsResponse
        {
            public string coin_damp { set; get; }
            public string ratio_damp { set; get; }
            public int drop_limit { set; get; }
        }
    }
}
