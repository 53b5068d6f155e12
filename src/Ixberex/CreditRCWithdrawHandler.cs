/*
 * Decides whether withdrawal is enabled, using a flag that starts false and is only ever set to
 * true. Init turns it on at once for three fixed channel ids. For any other channel, it asks the
 * remote-config service and turns it on when the running app version appears in the returned list.
 * Turning it on also broadcasts a withdraw-config event for listeners.
 */
using UnityEngine;
using Ixberex;
using System;
using SydaTia.Game;
using LitJson;

namespace Ixberex {
    /// <summary>
    /// 提现远程开关
    /// </summary>
    public class CreditRCWithdrawHandler : CreditRCHandler {

        private bool m_HasWithdraw = false;

        public bool hasWithdraw {
            get {
                return m_HasWithdraw;
            }
        }

        public override void Init(string channelId) {
            base.Init(channelId);
            // 默认开启提现
            if(channelId == "bytedance" || channelId == "local" || channelId == "kuaishou") {

                OpenWithdraw();
            } else {
                FetchWithdrawState(channelId);
            }
        }

        private void FetchWithdrawState(string channelId = "all") {
            Proyecto26.RestClient.Request(TSingleton<CreditRemoteConfMgr>.S.GetRequestHelper_Get("withdraw", channelId)).Then(response => {
                if(response.StatusCode == 200 && string.IsNullOrEmpty(response.Error)) {
                    RemoteConfResponse rcResponse = JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                    if(rcResponse != null && rcResponse.success && !string.IsNullOrEmpty(rcResponse.data.v)) {
                        string version = Application.version;
                        // data.v is a "|"-separated list of versions; for example "1.0.2|1.0.3"
                        // opens withdrawal only when Application.version equals one of them
                        // exactly.
                        var list = Helper.String2ListString(rcResponse.data.v,"|");
                        if(list.Contains(version)) {
                            OpenWithdraw();
                        }
                    }
                } else {
                    Debug.LogError(response.StatusCode + " >>> " + response.Error);
                }
            }, reject => {
                Debug.LogError(reject.Message);
            }).Catch(e=> {
                Debug.LogError(GetType().Name + " remote conf :" + e.Message);
            });
        }

        private void OpenWithdraw() {
            m_HasWithdraw = true;
            // Listeners receive the config type's name as the argument; no event is sent when the
            // version is not listed or the fetch fails.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditRemoteConfFetched_Withdraw,CreditRemoteConfType.Withdraw.ToString());
        }
    }

    
}
