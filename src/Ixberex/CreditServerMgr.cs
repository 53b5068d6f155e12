/*
 * Wraps the credit server's HTTP calls for the current user: account, mission, withdraw, exchange,
 * invitation and key-value storage. Init must run first, because it creates the CreditHttpHandler
 * that every call goes through, reads the device id and seeds the timestamp from the local clock.
 * Most public methods send nothing when CreditLocalData has no userId. Only InitUserInfo,
 * RegisterGuest, RegisterWechat, GetServerTime and RequestUserRanking can reach the server before
 * registration. Response callbacks pass codes through IsResponseCodeOk. On success they update
 * CreditLocalData and then broadcast through EventSystem.
 */
using Ixberex;
using UnityEngine;
using SydaTia.Game;

namespace Ixberex
{
	public class CreditServerMgr : TSingleton<CreditServerMgr>
	{
		/// <summary>
		/// Empty string until Init replaces it with the device id.
		/// </summary>
		private string m_UUID = "";
		/// <summary>
		/// Starts as the local timestamp from Init and is replaced by the server's value in
		/// GetServerTime.
		/// </summary>
		private string m_ServerTimestamp;

		public string uuId
		{
			get { return m_UUID; }
		}

		public string ServerTimestamp
		{
			get { return m_ServerTimestamp; }
		}

		private CreditHttpHandler m_HttpHandler;

		#region Init
		public void Init()
		{
			m_UUID = DeviceID.Get();
			m_ServerTimestamp = CustomExtensions.GetTimeStampUniSec();

			Log.i(">>>>>>" + m_UUID);

			m_HttpHandler = new CreditHttpHandler();
		}
		#endregion

		#region response validation

		//return true: param response is proper 
		//return false: handler is unimplemented and you need to handle it
		private bool IsResponseCodeOk(int code, string msg)
		{
			// Only code 0 counts as success. Any other code goes through HandleCommonError before
			// false is returned, so the callers' else branches run after that handling.
			if (code == 0)
			{
				return true;
			}
			HandleCommonError(code, msg);
			return false;
		}

		/// <summary>
		/// process server response error, show message or something
		/// </summary>
		/// <param name="code"></param>
		private void HandleCommonError(int code, string msg)
        {
			// msg goes through Uri.UnescapeDataString, which turns escapes such as %20 into
			// characters, before logging and display.
			Debug.LogError(code + " - " + System.Uri.UnescapeDataString(msg));
 
			CreditResponseDataCode errorCode = (CreditResponseDataCode)code;
			// Only codes -306 through -301 and the two named codes open the common popup; for
			// example -303 opens it, while -300 is only logged.
			if ((code >= -306 && code <= -301)
				|| errorCode == CreditResponseDataCode.CODE_INVITEE_NO_WECHAT
				|| errorCode == CreditResponseDataCode.CODE_CLIENT_OUTDATED)
			{
				UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, System.Uri.UnescapeDataString(msg));
			}
        }
		#endregion

		#region AccountHandle

		public void InitUserInfo(string wechatCode)
		{
			// With no stored userId, a non-empty WeChat code registers through WeChat and anything
			// else registers a guest. The return skips GetUserInfo because the registration
			// callbacks already apply the user data.
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				if (!string.IsNullOrEmpty(wechatCode))
				{
					RegisterWechat(CreditHttpConfig.wxAppid, wechatCode);
				}
                else
                {
					RegisterGuest();
                }		
				return;
			}
			GetUserInfo();
		}



		#endregion

		#region MissionHandle
		/// <summary>
		/// Defaults to no missionId and 1 day; HandleCompletionCountQuery broadcasts only the
		/// total.
		/// </summary>
		public void QueryCompletionRecordCount(string missionId = null, int days = 1)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}			
			m_HttpHandler.QueryMissionRecord(CreditLocalData.Instance.userId, HandleCompletionCountQuery, missionId, days);
		}

		public void QueryGlobalMissionCompletion(int size = 30, int index = 1)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			// Passes days 0 plus paging size and index; HandleGlobalMissionQuery hands the records
			// to achievement data instead of raising an event.
			m_HttpHandler.QueryMissionRecord(CreditLocalData.Instance.userId, HandleGlobalMissionQuery, null, 0, size, index);
		}

		public void GetServerTime(System.Action _callback = null, System.Action _callbackfail = null)
		{
			// The server string replaces m_ServerTimestamp before _callback runs, so the callback
			// reads the new value. On failure only _callbackfail is called and the old timestamp
			// stays.
			m_HttpHandler.HealthCheck(str =>
			{
				m_ServerTimestamp = str;
				_callback?.Invoke();
			}, _callbackfail);
		}

		public void RegisterGuest()
		{
			m_HttpHandler.RegisterGuest(HandleUserData);
		}

		public void RegisterWechat(string appId, string code)
		{
			// Uses the RegisterGuest overload with app id, code and "wechat". Success follows the
			// same steps as HandleUserData. Any failure, including code 0 with null data, shows a
			// float message and falls back to RegisterGuest.
			m_HttpHandler.RegisterGuest(appId, code, "wechat", (data) => 
			{
                if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
                {
					CreditLocalData.Instance.UpdateNetData(data.data);
					EventSystem.S.Send(CreditEventID.OnCreditUserInfoFetched);

					if (!string.IsNullOrEmpty(data.data.id))
					{
						DataAnalysisMgr.S.CustomEvent("user", data.data.id);
						
					}
                }
                else
                {
					FloatMessage.S.ShowMsg("微信绑定失败");
					RegisterGuest();
				}
			});
		}

		public void BindUserWechat(string appId, string code)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			// The bind response is handled by HandleUserData, the same path as login.
			m_HttpHandler.BindSocial(appId, CreditLocalData.Instance.userId, code, "wechat", HandleUserData);
		}

		public void GetUserInfo()
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			m_HttpHandler.GetUserInfo(CreditLocalData.Instance.userId, HandleUserData);
		}

		public void RequestUserRanking(int count, System.Action<CreditHttpPortData.User_Ranking.DataReceive> handler, bool needSNS = false, string condition = "coin")
        {
			// needSNS becomes 1 or 0 for the request; the caller's handler gets the raw response
			// with no code check.
			m_HttpHandler.RequestUserRanking(count, handler, needSNS ? 1 : 0, condition);
        }


		/// <summary>
		/// 获取个人信息回调
		/// </summary>
		/// <param name="data"></param>
		private void HandleUserData(CreditHttpPortData.UserDataReceive data)
        {
			// Requires both code 0 and non-null data. Local data is updated before
			// OnCreditUserInfoFetched, so listeners read the new values. The analytics "user"
			// event fires only for a non-empty id.
			if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
			{
				CreditLocalData.Instance.UpdateNetData(data.data);
				EventSystem.S.Send(CreditEventID.OnCreditUserInfoFetched);

				if (!string.IsNullOrEmpty(data.data.id))
				{
					DataAnalysisMgr.S.CustomEvent("user", data.data.id); 
				}
			}
		}

		public void GetMissionInfo()
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			m_HttpHandler.GetMissionInfo(CreditLocalData.Instance.userId, UpdateMissions);
		}

		public void MissionSubmit(string missionId, int bonus = 0, int cost = 0, int multiple = 1)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			// On success the coin count is set from the server's current_coin rather than changed
			// locally. OnCreditMissionVerified carries the response data, and the coin analytics
			// event fires only when bonus > 0. Any failure, including code 0 with null data, goes
			// to CreditTaskMgr.HandleMissionFailed with the code and mission id.
			m_HttpHandler.MissionSubmit(CreditLocalData.Instance.userId, missionId, data => 
			{
                if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
                {
					CreditLocalData.Instance.SetPtCount(data.data.current_coin);
					EventSystem.S.Send(CreditEventID.OnCreditMissionVerified, data.data);
					if(bonus > 0)
						DataAnalysisMgr.S.SatoriEvt_GetCoin();
				}
                else
                {
					CreditTaskMgr.S.HandleMissionFailed(data.code, missionId);
				}
			}, bonus, cost, multiple);
		}

		public void MissionSubmitMultiple(string missionId, string recordId, int multiple = 2)
		{
			// All three ids must be non-empty or no request is sent; multiple defaults to 2.
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId) || string.IsNullOrEmpty(missionId) || string.IsNullOrEmpty(recordId))
			{
				return;
			}
			m_HttpHandler.MissionSubmitMultiple(CreditLocalData.Instance.userId, missionId,recordId, HandleMissionRewardMultiple, multiple);
		}

		public void QueryMissionCompletion(System.Action<CreditHttpPortData.Mission_Query.DataReceive> handler, string missionId = null, int days = 1, int size = 30, int index = 1)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			// The caller supplies the handler, so this response skips IsResponseCodeOk.
			m_HttpHandler.QueryMissionRecord(CreditLocalData.Instance.userId, handler, missionId, days, size, index);
		}

		/// <summary>
		/// 获取任务回调
		/// </summary>
		/// <param name="data"></param>
		private void UpdateMissions(CreditHttpPortData.Get_Mission_Info.DataReceive data)
		{
			if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
			{
				// The event carries the whole response object, not only its data.
				EventSystem.S.Send(CreditEventID.OnCreditMissionInfoFetched, data);
			}
        }

		/// <summary>
		/// 任务倍数奖励回调
		/// </summary>
		/// <param name="data"></param>
		private void HandleMissionRewardMultiple(CreditHttpPortData.Mission_Submit_Multi.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
            {
				CreditLocalData.Instance.SetPtCount(data.data.current_coin);
				EventSystem.S.Send(CreditEventID.OnCreditMissionDoubled, data.data);
			}
        }

		/// <summary>
		/// handle event count query
		/// </summary>
		/// <param name="data"></param>
		private void HandleCompletionCountQuery(CreditHttpPortData.Mission_Query.DataReceive data)
        {
            if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
            {
				EventSystem.S.Send(CreditEventID.OnCreditMissionCompletionQueried, data.data.total);
			}
        }

		private void HandleGlobalMissionQuery(CreditHttpPortData.Mission_Query.DataReceive data)
		{
			if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
			{
				// Only the records list is passed on.
				CreditLocalData.Instance.achievementData.UpdateNetData(data.data.records);
			}
		}
		#endregion

		#region WithdrawHandle
		public void WithdrawRequest(string missionId, string realName, string cardId, string payRemark = "", string comment = "")
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId) || string.IsNullOrEmpty(missionId))
			{
				return;
			}
			// On success current_coin is cast to int for the local count, and the mission id is
			// added to withdrawData records before OnCreditWithdrawProgressed is sent.
			m_HttpHandler.WithdrawRequest(CreditLocalData.Instance.userId, missionId,realName, cardId, data =>
			{
				if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
				{
					CreditLocalData.Instance.SetPtCount((int)data.data.current_coin);
					CreditLocalData.Instance.withdrawData.AddRecord(missionId);
					EventSystem.S.Send(CreditEventID.OnCreditWithdrawProgressed);
				}
                else
                {
					// This popup shows for any failure code, while IsResponseCodeOk may already
					// have opened the same popup for some codes.
					UIMgr.S.ClosePanelAsUIID<CreditUI>(CreditUI.CreditServerConnectPanel);
					UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, System.Uri.UnescapeDataString(data.msg));
				}
			}, payRemark, comment);
		}

		public void GetWithdrawInfos()
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			m_HttpHandler.GetWithdrawInfo(CreditLocalData.Instance.userId, RefreshWithdrawInfo);
		}

		/// <summary>
		/// 兑换请求
		/// </summary>
		/// <param name="giftId"></param>
		/// <param name="email"></param>
		/// <param name="contact"></param>
		/// <param name="comment"></param>
		/// <returns></returns>
		public bool RequestExchange(string giftId, string email, string contact = null, string comment = null)
		{
			// Returns false only when the request is not sent. True means the request was issued,
			// not that it succeeded; the outcome arrives later through the callback and event.
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId) || string.IsNullOrEmpty(giftId) || string.IsNullOrEmpty(email))
			{
				return false;
			}
			m_HttpHandler.RequestExchange(CreditLocalData.Instance.userId, giftId, email, data => 
			{
                if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
                {
					CreditLocalData.Instance.SetPtCount((int)data.data.current_coin);
					EventSystem.S.Send(CreditEventID.OnCreditWithdrawProgressed);
				}
			}, contact, comment);
			return true;
		}


		private void RefreshWithdrawInfo(CreditHttpPortData.Get_Withdraw_Info.DataReceive data)
		{
			if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
			{
				// The exchange rate is passed separately alongside the whole data object.
				CreditLocalData.Instance.withdrawData.UpdateNetData(data.data.today_exchange_rate, data.data);
			}
		}
		#endregion

		#region relationship

		public void BindInviteCode(string code)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			m_HttpHandler.BindInviteCode(CreditLocalData.Instance.userId, code, HandleBindInviteCode);
		}

		public void GetInviteRecord()
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			m_HttpHandler.GetInviteRecord(CreditLocalData.Instance.userId, false, HandleGetInviteRecord);
		}

		/// <summary>
		/// handling invite binding result
		/// </summary>
		/// <param name="data"></param>
		private void HandleBindInviteCode(CreditHttpPortData.Bind_Invitation.DataReceive data)
		{
			if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
			{
				// Takes the coin count from the user object when present, otherwise from
				// current_coin.
				CreditLocalData.Instance.SetPtCount(data.data.user == null ? data.data.current_coin : data.data.user.coin);
				FloatMessage.S.ShowMsg(string.Format("成功受邀,奖励{0}金豆", data.data.award));

                EventSystem.S.Send(CreditEventID.OnCreditInviteAward);
			
			}
			else
			{
				UIMgr.S.OpenTopPanel<CreditUI>(CreditUI.CreditCommonPopPanel, null, System.Uri.UnescapeDataString(data.msg));
			}
		}

		private void HandleGetInviteRecord(CreditHttpPortData.Get_Invitation_Record.DataReceive data)
		{
			if (IsResponseCodeOk(data.code, data.msg) && data.data != null)
			{
				// The event is sent before CreditJackpotData is updated, so listeners run before
				// the jackpot invite data changes.
				EventSystem.S.Send(CreditEventID.OnCreditInviteInfoFetched, data.data);
				CreditJackpotData.Instance.UpdateInviteData(data);
			}
		}

        #endregion

        #region StoreData

        public void StoreUserData(string key, string value, System.Action<CreditHttpPortData.Store_Data.DataReceive> handler)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			// The handler gets the raw response with no code check here; RetrieveUserData below
			// works the same way.
			m_HttpHandler.StoreUserData(CreditLocalData.Instance.userId, key, value, handler);
		}

		public void RetrieveUserData(string key, System.Action<CreditHttpPortData.Retrieve_Data.DataReceive> handler)
		{
			if (string.IsNullOrEmpty(CreditLocalData.Instance.userId))
			{
				return;
			}
			m_HttpHandler.RetrieveUserData(CreditLocalData.Instance.userId, key, handler);
		}
		#endregion
	}
}
