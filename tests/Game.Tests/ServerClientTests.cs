/*
 * Starts the game once inside the test process and checks, against it, the remote config values,
 * the HTTP client's error replies, the common error popup and the fallback after a failed WeChat
 * registration. The "InProcess" collection makes xunit run these tests one after another, because
 * they share the singletons that hold the game's state. Tests that need a logged-in game read
 * s_Game.Value first, which runs the start-up only once. Call turns a callback request into a
 * return value by running the game for 0.1 s.
 */
using System;
using System.Linq;
using System.Reflection;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	[Collection("InProcess")]
	public class ServerClientTests
	{
		/// <summary>
		/// The game started once in this process from AppLoader, as the start program does, on a
		/// channel whose withdraw switch comes from the remote config, and logged in as a guest.
		/// </summary>
		private static readonly Lazy<bool> s_Game = new Lazy<bool>(() =>
		{
			InProcess.NewSave("oppo");
			new GameObject("AppLoader").AddComponent<AppLoader>();
			// One second of running lets the login panel appear before it is looked up.
			InProcess.Run(1);
			Transform login = TMonoSingleton<UIMgr>.S.uiRoot.panelRoot.Find("CreditLoginPanel");
			// The agreement toggle is ticked before the guest login button is pressed.
			login.Find("m_ToggleAgree").GetComponent<Toggle>().isOn = true;
			login.Find("m_BtnTouristLogin").GetComponent<Button>().onClick.Invoke();
			InProcess.Run(3);
			return true;
		});

		private static T Call<T>(Action<Action<T>> request)
		{
			T reply = default(T);
			// If the callback has not run within the 0.1 s below, the caller gets default(T), that
			// is null for reply classes.
			request(r => reply = r);
			InProcess.Run(0.1f);
			return reply;
		}

		[Fact]
		public void RemoteConfigHandlersGetTheirValuesAtStartUp()
		{
			// Reading the value forces the one-time start-up.
			_ = s_Game.Value;
			CreditRemoteConfMgr conf = TSingleton<CreditRemoteConfMgr>.S;

			Assert.Equal(30, conf.fullAdHandler.adCD);
			Assert.True(conf.bannerHandler.isOpenBanner);
			Assert.True(conf.day2Handler.isOpenDay2);
			Assert.Equal((1, 1000), (conf.invitationHandler.inviteCountNeed, conf.invitationHandler.inviteCoinNeed));
			// The point count is set before coinDampingLvl is read, since the expected 4 is for
			// this count.
			CreditLocalData.Instance.SetPtCount(450000);
			Assert.Equal(4, conf.coinDampingHandler.coinDampingLvl);
			Assert.Equal(5, conf.commonHandler.dropLimit);
			Assert.Equal(("12:00", "23:59", 200), (conf.timeTaskHandler.startTime2, conf.timeTaskHandler.endTime2, conf.timeTaskHandler.coinNum));
			Assert.Equal("0.0.0", conf.taskCloseHandler.closeVersion);
			Assert.Equal("快乐小球", conf.rankingParamHandler.GetRankDatas()[0].name);
			Assert.True(conf.withdrawHandler.hasWithdraw);
			Assert.Equal((3, 5), (conf.coinCtrHandler.ctrUpStart, conf.coinCtrHandler.ctrUpDuration));
			Assert.Equal((2, 8), (conf.fullCtrHandler.ctrUpStart, conf.fullCtrHandler.ctrUpDuration));
			Assert.Equal(1, conf.actHandler.entryLvl);
			Assert.Equal(("0.0.1", "0.0.2"), (conf.entranceHandler.rankCloseVersion, conf.entranceHandler.actCloseVersion));
			Assert.Equal("202612130", conf.postHandler.postId);
			Assert.Equal("0.0.3", conf.versionHandler.version);
		}

		[Fact]
		public void ErrorRepliesReachTheCallersFailurePath()
		{
			InProcess.NewSave();
			// The client is used directly, with no login, on a fresh save.
			var client = new CreditHttpHandler();
			var unknownUser = Call<CreditHttpPortData.UserDataReceive>(cb => client.GetUserInfo("nobody", cb));
			Assert.Equal(((int)CreditResponseDataCode.CODE_USER_NOT_FOUND, "用户不存在"), (unknownUser.code, unknownUser.msg));
			Assert.Null(unknownUser.data);

			// Port 1 on the loopback address, where the request reaches no server.
			Environment.SetEnvironmentVariable("creditServerUrl", "http://127.0.0.1:1");
			var noServer = Call<CreditHttpPortData.UserDataReceive>(client.RegisterGuest);
			InProcess.NewSave();
			Assert.Equal((int)CreditResponseDataCode.CODE_NETWORK_ERROR, noServer.code);
			Assert.Null(noServer.data);
		}

		[Theory]
		[InlineData(-301, true)]
		[InlineData(-300, false)]
		public void CommonErrorsOpenThePopupWithTheServersMessage(int code, bool opens)
		{
			UIMgr ui = TMonoSingleton<UIMgr>.S;
			// Closed first so that a popup left over from an earlier test is not counted, and
			// closed again at the end.
			ui.ClosePanelAsUIID(CreditUI.CreditCommonPopPanel);
			// Reached by reflection because HandleCommonError is a non-public instance method. The
			// message is passed percent-encoded, and the assert checks that the popup shows it
			// decoded.
			typeof(CreditServerMgr).GetMethod("HandleCommonError", BindingFlags.Instance | BindingFlags.NonPublic)
				.Invoke(TSingleton<CreditServerMgr>.S, new object[] { code, "%E9%94%99%E8%AF%AF" });

			Assert.Equal(opens, ui.HasPanelActiveInScene(CreditUI.CreditCommonPopPanel));
			if (opens)
			{
				Assert.Equal("错误", ui.uiRoot.panelRoot.Find("CreditCommonPopPanel/m_TxtWarning").GetComponent<Text>().text);
			}
			ui.ClosePanelAsUIID(CreditUI.CreditCommonPopPanel);
		}

		[Fact]
		public void FailedWechatRegistrationFallsBackToAGuest()
		{
			_ = s_Game.Value;
			string before = CreditLocalData.Instance.userId;

			// The server refuses a WeChat registration without an authorisation code.
			TSingleton<CreditServerMgr>.S.RegisterWechat(CreditHttpConfig.wxAppid, "");
			InProcess.Run(0.5f);

			Assert.Contains("微信绑定失败", TMonoSingleton<UIMgr>.S.uiRoot.floatRoot.GetComponentsInChildren<Text>().Select(t => t.text));
			// The fallback registers a new guest, so the user id changes and the nickname begins
			// with the guest prefix.
			Assert.NotEqual(before, CreditLocalData.Instance.userId);
			Assert.StartsWith("游客", CreditLocalData.Instance.nickname);
			TMonoSingleton<UIMgr>.S.ClosePanelAsUIID(CreditUI.CreditCommonPopPanel);
		}
	}
}
