/*
 * Maps the player's current points to a damping level using a list of integer thresholds. Init
 * loads the built-in thresholds from CreditDefine and then requests "coin_damp" from the remote
 * config. A successful payload of "|"-separated integers is converted and handed to
 * SetCoinDampingCache, which stores it and raises OnCreditRemoteConfFetched_CoinDamp.
 */
using Proyecto26;
using LitJson;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCCoinDampHandler : CreditRCHandler
    {
        private int[] m_CachedCoinDampings;

        /// <summary>
        /// Returns the index of the first threshold that is above the points, or the array length
        /// when none is. With thresholds 100|500|2000 and 300 points, the loop stops at index 1;
        /// with 5000 points it returns 3. Init must have run first, because the cache is null
        /// before it.
        /// </summary>
        public int coinDampingLvl
        {
            get
            {
                for (int i = 0; i < m_CachedCoinDampings.Length; i++)
                {
                    if (DataClassHandler<CreditLocalData>.data.GetPts() < m_CachedCoinDampings[i])
                    {
                        return i;
                    }
                }
                return m_CachedCoinDampings.Length;
            }
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            m_CachedCoinDampings = CreditDefine.CREDIT_COIN_DAMPINGS;
            FetchCoinDampings(channelId);
        }

        void FetchCoinDampings(string channelId = "all")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("coin_damp", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    SetCoinDampingCache(Helper.String2IntArray(resObj.data.v, "|"));
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        public void SetCoinDampingCache(int[] array)
        {
            // A null or empty array keeps the current thresholds, but the event is still sent.
            if (array != null && array.Length != 0)
            {
                m_CachedCoinDampings = array;
            }

            EventSystem.S.Send(CreditEventID.OnCreditRemoteConfFetched_CoinDamp);
        }
    }
}
