/*
 * Builds per-key remote configuration handlers and creates GET requests for a key-value
 * configuration service. Init first sets a gzip Content-Encoding header. It then registers one
 * group of handlers under the literal channel "all" and another under the SDK channel id. Each
 * registration adds the handler to an internal list and calls its Init with that channel id.
 * InitVersionHandle registers the version handler on its own, so versionHandler stays null until
 * that call. GetRequestHelper_Get forms a URL from the configured base URL, app name, channel and
 * key, and attaches the header dictionary.
 */
using Ixberex;
using System;
using System.Collections.Generic;
using System.Text;
using SydaTia.Game;
using Proyecto26;

namespace Ixberex
{
    public class CreditRemoteConfMgr : TSingleton<CreditRemoteConfMgr>
    {
        /// <summary>
        /// Header dictionary attached to every request from GetRequestHelper_Get; it is empty until
        /// Init fills it.
        /// </summary>
        private Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        private List<CreditRCHandler> m_LstHandlers = new List<CreditRCHandler>();

        public CreditRCCommonParamHandler commonHandler;

        public CreditRCWithdrawHandler withdrawHandler;

        public CreditRCCtrUpHandler coinCtrHandler;
        public CreditRCCtrUpHandler fullCtrHandler;
        public CreditRCAdCDHandler fullAdHandler;
        public CreditRCInvitationHandler invitationHandler;
        public CreditRCCoinDampHandler coinDampingHandler;
        public CreditRCActivityHandler actHandler;
        public CreditRCRankingParamHandler rankingParamHandler;
        public CreditRCIOSVersionHandler versionHandler;
        public CreditRCEntranceHandler entranceHandler;
        public CreditRCPostHandler postHandler;

        public CreditRCBannerHandler bannerHandler;
        public CreditRCDay2Handler day2Handler;
		public CreditRCTimeTaskHandler timeTaskHandler;
        public CreditRCTaskCloseHandler taskCloseHandler;

        #region init

        public void Init()
        {
            // The key check lets a repeated Init overwrite the value instead of throwing, as
            // Dictionary.Add does for an existing key.
            if (!m_Headers.ContainsKey("Content-Encoding"))
            {
                m_Headers.Add("Content-Encoding", "gzip");
            }
            else
            {
                m_Headers["Content-Encoding"] = "gzip";
            }
            // The channel id is read once here; the handlers after the "all" group are registered
            // under it.
            string channelId = CustomExtensions.GetSDKChannel();

            fullAdHandler = RegisterHandler("all", new CreditRCAdCDHandler("fullad_cd"));
            bannerHandler = RegisterHandler("all", new CreditRCBannerHandler("banner"));
            day2Handler = RegisterHandler("all", new CreditRCDay2Handler("day_2_open"));
            invitationHandler = RegisterHandler("all", new CreditRCInvitationHandler());
            coinDampingHandler = RegisterHandler("all", new CreditRCCoinDampHandler());
            commonHandler = RegisterHandler("all", new CreditRCCommonParamHandler());
            timeTaskHandler = RegisterHandler("all", new CreditRCTimeTaskHandler());
            taskCloseHandler = RegisterHandler("all", new CreditRCTaskCloseHandler());

            rankingParamHandler = RegisterHandler(channelId, new CreditRCRankingParamHandler());
            withdrawHandler = RegisterHandler(channelId, new CreditRCWithdrawHandler());
            // Two instances of the same handler type, built with different constructor strings, go
            // into separate fields.
            coinCtrHandler = RegisterHandler(channelId, new CreditRCCtrUpHandler("ctrup_frequency"));
            fullCtrHandler = RegisterHandler(channelId, new CreditRCCtrUpHandler("ctrup_frequency_full"));
            actHandler = RegisterHandler(channelId, new CreditRCActivityHandler());
            entranceHandler = RegisterHandler(channelId, new CreditRCEntranceHandler());
            postHandler = RegisterHandler(channelId, new CreditRCPostHandler());
        }

        public void InitVersionHandle()
        {
            versionHandler = RegisterHandler(CustomExtensions.GetSDKChannel(), new CreditRCIOSVersionHandler());
        }

        /// <summary>
        /// Adds the handler to m_LstHandlers, then calls its Init with cId. It returns the same
        /// instance typed as T, so callers can assign it to a specific field without a cast.
        /// </summary>
        private T RegisterHandler<T>(string cId, T handler) where T : CreditRCHandler
        {
            m_LstHandlers.Add(handler);
            handler.Init(cId);
            return handler;
        }

        #endregion

        public RequestHelper GetRequestHelper_Get(string key, string channelId)
        {
            // With remoteConfAppName "app", channelId "all" and key "banner", apiUrl becomes
            // "/v1/kv/app/all/banner", which is then appended to remoteConfUrl.
            string apiUrl = string.Format("/v1/kv/{0}/{1}/{2}", CreditHttpConfig.remoteConfAppName, channelId, key);
            Log.i("Init" + "[get Url]" + CreditHttpConfig.remoteConfUrl + apiUrl);

            // Timeout 15, with up to 3 retries spaced 5 seconds apart.
            return new RequestHelper
            {
                Uri = CreditHttpConfig.remoteConfUrl + apiUrl,
                Method = "GET",
                Timeout = 15,
                Retries = 3,
                RetrySecondsDelay = 5,
                ContentType = "application/json",
                Headers = m_Headers
            };
        }
    }
}
