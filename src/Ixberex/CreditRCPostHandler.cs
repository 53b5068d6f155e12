/*
 * Fetches the "announcement" remote config entry, a JSON object with an id and a text, and decides
 * whether the announcement should be shown. canShowAnnouncement compares the fetched id with the
 * id stored in local data, reading both as integers. No event is raised when the data arrives, so
 * callers see the new values only on their next read.
 */
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
    public class CreditRCPostHandler : CreditRCHandler
    {
        private Announcement m_Data;
        public string postId
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.post_id;
                }
                else
                {
                    return "202001161";
                }
            }
        }

        public string postContent
        {
            get
            {
                if (m_Data != null)
                {
                    return m_Data.post_content;
                }
                else
                {
                    // Returns an empty string while no announcement has been parsed.
                    return "";
                }
            }
        }

        public bool canShowAnnouncement
        {
            // False until a response is parsed, whatever postId returns. After that it is true
            // only when the stored id is numerically smaller: stored 5 and fetched 7 shows it,
            // while equal or larger ids hide it. If either id fails to parse as an integer,
            // int.Parse throws FormatException.
            get { return m_Data != null && int.Parse(DataClassHandler<CreditLocalData>.data.announcementId) < int.Parse(m_Data.post_id); }
        }

        public override void Init(string channelId)
        {
            base.Init(channelId);
            FetchAnnouncement(channelId);
        }

        private void FetchAnnouncement(string channelId = "bytedance")
        {
            RestClient.Request(CreditRemoteConfMgr.S.GetRequestHelper_Get("announcement", channelId)).Then(OnRemoteConfResponse, OnRemoteConfReject).Catch(OnRemoteConfCatch);
        }

        private void OnRemoteConfResponse(ResponseHelper response)
        {
            if (response.StatusCode == 200 && string.IsNullOrEmpty(response.Error))
            {
                var resObj = LitJson.JsonMapper.ToObject<RemoteConfResponse>(response.Text);
                if (resObj != null && resObj.success && !string.IsNullOrEmpty(resObj.data.v))
                {
                    m_Data = LitJson.JsonMapper.ToObject<Announcement>(resObj.data.v);
                }
            }
            else
            {
                Debug.LogError(response.StatusCode + " >>> " + response.Error);
            }
        }

        public class Announcement
        {
            public string post_id { set; get; } //公告ID
            public string post_content { set; get; }
        }
    }
}
