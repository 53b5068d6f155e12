/*
 * Each public method turns one reward-server endpoint into a path and an optional body and hands
 * them to Send. Send builds the request with NewRequest, decodes the reply into the callback's
 * type and, on rejection, makes a failure reply itself. Per-user paths go through UserPath, which
 * escapes the user id. HealthCheck alone skips Send, because its reply is plain text rather than a
 * JSON object with code and msg. Exceptions thrown while decoding or inside a callback end in
 * OnCallbackError, which only logs.
 */
using System;
using LitJson;
using Proyecto26;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Client of the reward server (CreditHttpConfig.creditServerUrl). Each call is one HTTP request
	/// with a JSON body; the JSON reply goes to the callback on the frame loop. A request that fails
	/// reaches the callback as a reply with CODE_NETWORK_ERROR, so the callers' failure branches run.
	/// </summary>
	public class CreditHttpHandler
	{
		/// <summary>
		/// Passed as RequestHelper.Timeout, in seconds; a request that takes longer is rejected and
		/// so becomes Send's failure reply.
		/// </summary>
		private const int TIMEOUT_SECONDS = 15;
		/// <summary>
		/// Becomes the msg of the failure reply that Send makes when a request is rejected.
		/// </summary>
		private const string NETWORK_FAILED_MSG = "网络连接失败,请检查网络后重试";

		#region account
		public void RegisterGuest(Action<CreditHttpPortData.UserDataReceive> callback)
		{
			Send("POST", "/v1/users", new { }, callback);
		}

		public void RegisterGuest(string appId, string code, string socialType, Action<CreditHttpPortData.UserDataReceive> callback)
		{
			// Anonymous-object member names become the JSON keys, so code goes out as "code" and
			// appId as "app_id".
			Send("POST", "/v1/users", new { app_id = appId, code, social_type = socialType }, callback);
		}

		public void BindSocial(string appId, string userId, string code, string socialType, Action<CreditHttpPortData.UserDataReceive> callback)
		{
			Send("POST", UserPath(userId, "/social"), new { app_id = appId, code, social_type = socialType }, callback);
		}

		public void GetUserInfo(string userId, Action<CreditHttpPortData.UserDataReceive> callback)
		{
			Send("GET", UserPath(userId, ""), null, callback);
		}

		public void RequestUserRanking(int count, Action<CreditHttpPortData.User_Ranking.DataReceive> callback, int needSNS, string condition)
		{
			// Only condition is escaped, and null is sent as an empty value; count and needSNS are
			// ints and need no escaping. The callback parameter sits between count and needSNS.
			Send("GET", string.Format("/v1/ranking?count={0}&need_sns={1}&condition={2}", count, needSNS, Uri.EscapeDataString(condition ?? "")), null, callback);
		}
		#endregion

		#region mission
		public void GetMissionInfo(string userId, Action<CreditHttpPortData.Get_Mission_Info.DataReceive> callback)
		{
			Send("GET", UserPath(userId, "/missions"), null, callback);
		}

		/// <summary>
		/// The server adds bonus times multiple and takes cost; a bonus of 0 asks for the server's own
		/// bonus of that mission.
		/// </summary>
		public void MissionSubmit(string userId, string missionId, Action<CreditHttpPortData.Mission_Submit.DataReceive> callback, int bonus = 0, int cost = 0, int multiple = 1)
		{
			// With the defaults the body carries bonus 0, cost 0 and multiple 1.
			Send("POST", UserPath(userId, "/missions"), new { mission_id = missionId, bonus, cost, multiple }, callback);
		}

		public void MissionSubmitMultiple(string userId, string missionId, string recordId, Action<CreditHttpPortData.Mission_Submit_Multi.DataReceive> callback, int multiple = 2)
		{
			// The record id is escaped into the path, so "r 1" becomes "r%201", while the mission
			// id and multiple go in the body.
			Send("POST", UserPath(userId, "/missions/" + Uri.EscapeDataString(recordId) + "/multiple"), new { mission_id = missionId, multiple }, callback);
		}

		/// <summary>
		/// Records of the last days calendar days (0: all), newest first, index is the 1-based page.
		/// </summary>
		public void QueryMissionRecord(string userId, Action<CreditHttpPortData.Mission_Query.DataReceive> callback, string missionId = null, int days = 1, int size = 30, int index = 1)
		{
			// With the defaults and user "u1", the full path is
			// /v1/users/u1/records?days=1&size=30&index=1.
			string query = string.Format("/records?days={0}&size={1}&index={2}", days, size, index);
			if (!string.IsNullOrEmpty(missionId))
			{
				// Left off when missionId is null or empty, so no mission filter is sent then.
				query += "&mission_id=" + Uri.EscapeDataString(missionId);
			}
			Send("GET", UserPath(userId, query), null, callback);
		}
		#endregion

		#region withdraw
		public void WithdrawRequest(string userId, string missionId, string realName, string cardId, Action<CreditHttpPortData.Withdraw_Request.DataReceive> callback, string payRemark = "", string comment = "")
		{
			Send("POST", UserPath(userId, "/withdraw"), new { mission_id = missionId, real_name = realName, card_id = cardId, pay_remark = payRemark, comment }, callback);
		}

		public void GetWithdrawInfo(string userId, Action<CreditHttpPortData.Get_Withdraw_Info.DataReceive> callback)
		{
			Send("GET", UserPath(userId, "/withdraw"), null, callback);
		}

		public void RequestExchange(string userId, string giftId, string email, Action<CreditHttpPortData.Exchange_Request.DataReceive> callback, string contact = null, string comment = null)
		{
			Send("POST", UserPath(userId, "/exchange"), new { gift_id = giftId, email, contact, comment }, callback);
		}
		#endregion

		#region invitation
		public void BindInviteCode(string userId, string code, Action<CreditHttpPortData.Bind_Invitation.DataReceive> callback)
		{
			Send("POST", UserPath(userId, "/invitation"), new { code }, callback);
		}

		/// <summary>
		/// The reply counts the invitees; the flag asks for no more than that, so it is not sent.
		/// </summary>
		public void GetInviteRecord(string userId, bool flag, Action<CreditHttpPortData.Get_Invitation_Record.DataReceive> callback)
		{
			Send("GET", UserPath(userId, "/invitation"), null, callback);
		}
		#endregion

		#region user key/value
		public void StoreUserData(string userId, string key, string value, Action<CreditHttpPortData.Store_Data.DataReceive> callback)
		{
			Send("POST", UserPath(userId, "/data"), new { key, value }, callback);
		}

		public void RetrieveUserData(string userId, string key, Action<CreditHttpPortData.Retrieve_Data.DataReceive> callback)
		{
			// A null key is sent as an empty value, because Uri.EscapeDataString throws on null.
			Send("GET", UserPath(userId, "/data?key=" + Uri.EscapeDataString(key ?? "")), null, callback);
		}
		#endregion

		#region health
		/// <summary>
		/// The reply is the server time in Unix seconds, as text.
		/// </summary>
		public void HealthCheck(Action<string> onSuccess, Action onFail)
		{
			RestClient.Request(NewRequest("GET", "/v1/health", null)).Then(response =>
			{
				onSuccess?.Invoke(response.Text.Trim());
			}, reject =>
			{
				Debug.LogError("health check failed: " + reject.Message);
				onFail?.Invoke();
			}).Catch(OnCallbackError);
		}
		#endregion

		#region request
		private static string UserPath(string userId, string rest)
		{
			// Escaping keeps a user id that contains "/" or "?" inside one path segment; for
			// example, "a/b" becomes "a%2Fb".
			return "/v1/users/" + Uri.EscapeDataString(userId) + rest;
		}

		private static RequestHelper NewRequest(string method, string path, object body)
		{
			// A null body leaves BodyString null, which is what every GET here passes; the JSON
			// content type is set either way.
			return new RequestHelper
			{
				Uri = CreditHttpConfig.creditServerUrl + path,
				Method = method,
				ContentType = "application/json",
				BodyString = body == null ? null : JsonMapper.ToJson(body),
				Timeout = TIMEOUT_SECONDS
			};
		}

		private void Send<T>(string method, string path, object body, Action<T> callback) where T : CreditHttpPortData.BaseReceive, new()
		{
			// The reply's code is not checked here: any resolved response, whether its code is 0
			// or not, reaches the callback, and callers branch on code. If the text fails to
			// decode, the exception goes to Catch and the callback is not called.
			RestClient.Request(NewRequest(method, path, body)).Then(response =>
			{
				callback?.Invoke(JsonMapper.ToObject<T>(response.Text));
			}, reject =>
			{
				Debug.LogError(method + " " + path + " failed: " + reject.Message);
				// The new() constraint on T is what lets this build a reply without data, so data
				// is null here and callers must check code before reading it.
				callback?.Invoke(new T { code = (int)CreditResponseDataCode.CODE_NETWORK_ERROR, msg = NETWORK_FAILED_MSG });
			}).Catch(OnCallbackError);
		}

		private static void OnCallbackError(Exception e)
		{
			Debug.LogError("reward server reply: " + e);
		}
		#endregion
	}
}
