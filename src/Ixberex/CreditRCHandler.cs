/*
 * Base for the remote config handlers. It defines the response envelope they deserialize and the
 * shared logging for rejected or failed requests, and subclasses override Init, call the base,
 * then start their own fetch.
 */
using System;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCHandler
    {
        public class RemoteConfData
        {
            public string app { set; get; }
            public string k { set; get; }
            public string ns { set; get; }
            /// <summary>
            /// Holds the payload as a string, which each subclass reads as a plain integer, a
            /// "|"-separated list or nested JSON.
            /// </summary>
            public string v { set; get; }
        }

        public class RemoteConfResponse
        {
            public RemoteConfData data { set; get; }
            public string msg { set; get; }
            public Boolean success { set; get; }
        }

        public virtual void Init(string channelId)
        {
        }

        protected void OnRemoteConfReject(Exception reject)
        {
            Debug.LogError(reject.Message);
        }

        protected void OnRemoteConfCatch(Exception e)
        {
            // Prefixes the log with the concrete subclass name, so a failure can be traced to the
            // handler that raised it.
            Debug.LogError(GetType().Name + " remote conf :" + e.Message);
        }
    }
}
