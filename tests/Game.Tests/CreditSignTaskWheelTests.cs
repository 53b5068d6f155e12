/*
 * Drives the start program through signing, the slot draw, daily and time-limited tasks, daily
 * rewards, the wheel and the announcement, checking the printed screen text after each command.
 * Many tests start a player, close the session, rewrite JSON save files or PlayerPrefs with Edit
 * to move the sign day or dates, and then start a new GameSession on the same folder so the game
 * reads the changed state. Servers from StartServer, or from TimeTaskServer built on it, wrap the
 * sessions that use them, so they are disposed after those sessions. SlotDrawTests instead runs
 * SlotMgr in this process, inside the InProcess collection, so it never runs beside the other
 * in-process tests.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using Ixberex;
using Server;
using SydaTia.Game;
using UnityEngine;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
	/// <summary>
	/// Sign-in with the slot machine, daily and time-limited tasks, daily rewards, the prize wheel and
	/// the announcement, run from the start program; other days are reached by editing the save
	/// between starts. The time-limited reward's windows come from a server of the test's own.
	/// </summary>
	public class CreditSignTaskWheelTests
	{
		/// <summary>
		/// Prefix of the sign panel's day slots; tests append DayN/ and a child name.
		/// </summary>
		private const string Sign = "CreditSignPanel/m_SignContainer/";
		/// <summary>
		/// Daily task rows as the screen names their clones; tests append an index such as [0] to
		/// pick a row in display order.
		/// </summary>
		private const string Rows = "CreditTaskPanel/m_GroupDaily/m_Scroll/Content/m_ItemBase(Clone)";
		/// <summary>
		/// Prefix of the time-limited reward item in the task panel; asserting this prefix is
		/// absent means the item is not shown at all.
		/// </summary>
		private const string TimeTask = "CreditTaskPanel/m_GoAllTimeTask/m_GoDailyTimeTask/m_TimeTaskItem/";

		#region features
		[Fact]
		public void SignTodaySignsTheDayPaysAndIsRefusedAgainThatDay()
		{
			string save;
			// The save folder is kept so that a second start can check what the first one stored.
			using (var game = NewPlayer())
			{
				save = game.SaveDir;
				Assert.Contains("button DailyRewardsPanel/m_BtnGoSign", game.Screen());
				game.Do("click MainPanel/m_BtnSign");
				game.Do("click " + Sign + "Day1/m_BtnSign");
				game.Do("wait 1");
				string screen = game.Screen();
				Assert.Contains(Sign + "Day1/m_TxtDays \"已签\"", screen);
				// The starting 1000 coins plus the day-one reward of 100 give 1100.
				Assert.Contains("text MainPanel/m_TxtCoins \"金豆:1100\"", screen);
				// Send is used because, unlike Do, it does not fail on an "> error" reply, so the
				// refusal text can be checked. Both the day's own button and the panel's main sign
				// button must be refused.
				Assert.Contains("not interactable", game.Send("click " + Sign + "Day1/m_BtnSign"));
				Assert.Contains("not interactable", game.Send("click CreditSignPanel/m_BtnSign"));
			}

			// A second start on the same save: the signed day and the coins must survive, and the
			// rewards panel no longer offers to sign.
			using (var game = new GameSession(save))
			{
				game.Do("wait 3");
				string screen = game.Screen();
				Assert.Contains("panel DailyRewardsPanel", screen);
				Assert.DoesNotContain("m_BtnGoSign", screen);
				Assert.Contains("金豆:1100", screen);
			}
		}

		[Fact]
		public void DayTwoOpensTheSlotWhoseCoinsAreClaimed()
		{
			string save = NewSave();
			// The sign data is edited before the session starts, so the game loads day two as the
			// day to sign.
			SetSignDay(save, 2);
			using (var game = new GameSession(save))
			{
				game.Do("wait 3");
				game.Do("click MainPanel/m_BtnSign");
				game.Do("click " + Sign + "Day2/m_BtnSign");
				// Day two's sign goes through the slot machine instead of paying at once.
				Assert.Contains("panel SlotPanel", game.Screen());
				game.Do("click SlotPanel/m_BtnDraw");
				// Eight seconds let the slot's spin finish before its reward text is read.
				game.Do("wait 8");
				Assert.Contains("text SlotPanel/m_GoShowRewards/m_TxtReward \"恭喜获得300金豆\"", game.Screen());
				game.Do("click SlotPanel/m_BtnGet");
				game.Do("wait 1");
				string screen = game.Screen();
				// 1000 start coins plus the 300 won give 1300.
				Assert.Contains("金豆:1300", screen);
				Assert.Contains(Sign + "Day2/m_TxtDays \"已签\"", screen);
			}
		}

		[Fact]
		public void DaySevenCashLeadsToTheWithdrawCommit()
		{
			string save;
			using (var game = NewPlayer(wechat: true))
			{
				save = game.SaveDir;
				// Offline earnings for 200000 seconds, doubled by the ad, raise the points so that
				// day seven's slot can land on a cash row instead of a points row (see
				// SlotDrawTests).
				game.EarnOffline(200000);
			}
			SetSignDay(save, 7);
			// The first-install date moves seven days back before the next start; the in-process
			// slot test also sets this key before drawing, so the row chosen depends on it.
			Edit(save, "PlayerPrefs", p => p["game_first_install_time_9999"] = DateTime.Parse((string)p["game_first_install_time_9999"]).AddDays(-7).ToString("yyyy-MM-dd"));
			using (var game = new GameSession(save))
			{
				game.Do("wait 3");
				game.Do("click MainPanel/m_BtnSign");
				game.Do("click " + Sign + "Day7/m_BtnSign");
				game.Do("click SlotPanel/m_BtnDraw");
				game.Do("wait 8");
				Assert.Contains("m_TxtReward \"恭喜获得0.5元\"", game.Screen());
				game.Do("click SlotPanel/m_BtnWithdraw");
				// The withdraw form takes a name and an ID number before its button submits.
				game.Do("type CreditWithdrawCommitPanel/m_InputName 张三");
				game.Do("type CreditWithdrawCommitPanel/m_InputID 110101199001011234");
				game.Do("click CreditWithdrawCommitPanel/m_BtnWithdraw");
				string screen = game.Screen();
				Assert.Contains("float \"提现申请已提交，请耐心等待到账\"", screen);
				Assert.Contains("金豆:396000", screen);
			}
		}

		[Fact]
		public void MergeAndChapterUpMoveDailyTasksWhoseClaimPays()
		{
			// A board with two level-10 balls side by side and 2400 progress.
			using (var game = WithBoard(2400, 10, 10))
			{
				var board = Balls(game.Screen());
				// The test expects this one merge, on this board, to complete both the first and
				// the second daily rows.
				game.Do($"collide {board[0].Handle} {board[1].Handle}");
				game.Do("wait 2");
				game.Do("click MainPanel/m_BtnTask");
				string screen = game.Screen();
				Assert.Contains(Rows + "[0]/m_TxtProgress \"1/1\"", screen);
				Assert.Contains(Rows + "[1]/m_TxtProgress \"1/1\"", screen);
				// Nothing in the third row is done yet, so its claim button stays off.
				Assert.Contains(Rows + "[2]/m_BtnGet (not interactable)", screen);
				int coins = Coins(screen);

				// Claiming the first tier pays 500 and moves the row to its next tier: target 3,
				// reward 1000.
				game.Do("click " + Rows + "[0]/m_BtnGet");
				game.Do("wait 1");
				screen = game.Screen();
				Assert.Equal(coins + 500, Coins(screen));
				Assert.Contains(Rows + "[0]/m_TxtProgress \"1/3\"", screen);
				Assert.Contains(Rows + "[0]/m_TxtPt \"+1000\"", screen);
			}
		}

		[Fact]
		public void TimeLimitedRewardPaysOnceInsideItsWindow()
		{
			// Both time-limited windows cover the day, so the reward can be claimed whenever the
			// test runs.
			using (var server = TimeTaskServer(AllDay))
			using (var game = NewPlayer(serverUrl: server.Url))
			{
				game.Do("click MainPanel/m_BtnTask");
				game.Do("click " + TimeTask + "m_BtnGet");
				game.Do("wait 1");
				// Closing and reopening the task panel checks the claimed state as the panel
				// rebuilds it.
				game.Do("click CreditTaskPanel/m_BtnClose");
				game.Do("click MainPanel/m_BtnTask");
				string screen = game.Screen();
				// 1000 start coins plus the 200 reward.
				Assert.Contains("金豆:1200", screen);
				Assert.Contains(TimeTask + "m_GoBtnFake/m_TxtFake \"已领取\"", screen);
				// The real claim button is replaced by a fake one that shows the claimed text.
				Assert.DoesNotContain(TimeTask + "m_BtnGet", screen);
				// The task rows show again at the second open.
				Assert.Contains(Rows + "[0]/m_TxtTitle \"合成出11级球\"", screen);
			}
		}

		[Fact]
		public void TimeLimitedRewardIsOverOutsideItsWindows()
		{
			// Windows of no length: every time of day is past them.
			using (var server = TimeTaskServer("00:00"))
			using (var game = NewPlayer(serverUrl: server.Url))
			{
				game.Do("click MainPanel/m_BtnTask");
				string screen = game.Screen();
				// With every window over, the panel shows its ended message and no reward item,
				// and the coins stay at the starting 1000.
				Assert.Contains("m_TxtNoTimeTask \"今日限时奖励已结束，请明日再来~\"", screen);
				Assert.DoesNotContain(TimeTask, screen);
				Assert.Contains("金豆:1000", screen);
			}
		}

		[Fact]
		public void DailyRewardsOpenAfterTheMainScreenAndLeadToTheTasks()
		{
			using (var game = NewPlayer())
			{
				string screen = game.Screen();
				// StartsWith means the daily rewards panel is the first line of the screen, above
				// the main screen.
				Assert.StartsWith("panel DailyRewardsPanel", screen);
				Assert.Contains("text DailyRewardsPanel/m_TxtSignRewardsShow \"100\"", screen);
				game.Do("click DailyRewardsPanel/m_BtnGoSign");
				screen = game.Screen();
				// Its go-sign button opens the task panel and also closes the rewards panel.
				Assert.StartsWith("panel CreditTaskPanel", screen);
				Assert.DoesNotContain("panel DailyRewardsPanel", screen);
			}

			// Tasks closed for this version hide Task and Draw and the daily rewards, also when the
			// entrance config never answers.
			using (var server = StartServer(c => { c["all"]["task_close"]["task_close_version"] = "1.0.0"; c["all"].AsObject().Remove("entrance_close"); }))
			using (var game = NewPlayer(serverUrl: server.Url))
			{
				// Here the config sets task_close_version to 1.0.0 and drops entrance_close, so
				// the hiding must come from the task close alone.
				string screen = game.Screen();
				Assert.DoesNotContain("panel DailyRewardsPanel", screen);
				Assert.DoesNotContain("MainPanel/m_BtnTask", screen);
				Assert.DoesNotContain("MainPanel/m_BtnDraw", screen);
				// Opened again, the main screen keeps them hidden.
				game.Do("open UIID.MainPanel");
				Assert.DoesNotContain("MainPanel/m_BtnTask", game.Screen());
			}
		}

		[Fact]
		public void WheelSpinsAfterItsAdAndPaysItsSlice()
		{
			using (var game = NewPlayer())
			{
				// The screen before the spin, kept so each line can be compared after it.
				string before = game.Screen();
				game.Do("click MainPanel/m_BtnDraw");
				game.Do("click CreditWheelPanel/m_BtnWheel");
				string screen = game.Screen();
				// Right after the click the button is off and a 01:30 cooldown is shown.
				Assert.Contains("button CreditWheelPanel/m_BtnWheel (not interactable)", screen);
				Assert.Contains("text CreditWheelPanel/m_LeftTimeTxt \"01:30\"", screen);
				// Five seconds for the spin to end and pay.
				game.Do("wait 5");
				screen = game.Screen();
				// A red packet pays points; the other slices add any-ball or force-ball chances.
				Assert.Contains(new[] { "MainPanel/m_TxtCoins", "m_AnyBallBtn/m_TxtNum", "m_ForceBallBtn/m_TxtNum" }, l => Line(before, l) != Line(screen, l));
			}
		}

		[Fact]
		public void AnnouncementShowsOnceWhereTheChannelHasIt()
		{
			using (var game = NewPlayer("bytedance"))
			{
				// The announcement appears two seconds after the task panel closes.
				game.Do("click MainPanel/m_BtnTask");
				game.Do("click CreditTaskPanel/m_BtnClose");
				game.Do("wait 2");
				Assert.Contains("text PostPanel/m_AnnounceTxt \"欢迎来到本地试玩服务器!", game.Screen());
				game.Do("click PostPanel/m_BtnClose");
				// The same steps run a second time: the announcement must not come back in this
				// session.
				game.Do("click MainPanel/m_BtnTask");
				game.Do("click CreditTaskPanel/m_BtnClose");
				game.Do("wait 2");
				Assert.DoesNotContain("panel PostPanel", game.Screen());
			}
		}
		#endregion

		#region rules
		[Fact]
		public void SignWeekWrapsAndDailyRewardsComeBackOnANewDay()
		{
			// A window covering the day lets the timed reward be claimed today and then be offered
			// again on the next day.
			using (var server = TimeTaskServer(AllDay))
			{
				string save = NewSave(server.Url);
				SetSignDay(save, 7);
				using (var game = new GameSession(save, serverUrl: server.Url))
				{
					game.Do("wait 3");
					// Today's timed reward, the day-seven sign and a wheel spin are all used up,
					// so the next start can show each one reset.
					game.Do("click MainPanel/m_BtnTask");
					game.Do("click " + TimeTask + "m_BtnGet");
					// The sign container also sits in the task panel, so this path is written out
					// instead of being built from Sign.
					game.Do("click CreditTaskPanel/m_SignContainer/Day7/m_BtnSign");
					Assert.Contains("panel SlotPanel", game.Screen());
					game.Do("click MainPanel/m_BtnDraw");
					game.Do("click CreditWheelPanel/m_BtnWheel");
					game.Do("wait 5");
					game.Do("click CreditWheelPanel/m_BtnBack");
				}

				// Both dates move back one day, each in its own format (yyyy-MM-dd in PlayerPrefs,
				// long date text in CreditLocalData), so the next start counts as a new day.
				Edit(save, "PlayerPrefs", p => p["Credit_StartDate"] = DateTime.Parse((string)p["Credit_StartDate"]).AddDays(-1).ToString("yyyy-MM-dd"));
				Edit(save, "CreditLocalData", d => d["signData"]["strFirstStartTime"] = DateTime.Parse((string)d["signData"]["strFirstStartTime"]).AddDays(-1).ToLongDateString());
				using (var game = new GameSession(save, serverUrl: server.Url))
				{
					game.Do("wait 3");
					game.Do("click MainPanel/m_BtnTask");
					string screen = game.Screen();
					// After day seven the week wraps back to day one, while the sign count stays
					// at 7.
					Assert.Contains("CreditTaskPanel/m_SignContainer/Day1/m_TxtDays \"可签\"", screen);
					Assert.Contains("CreditTaskPanel/m_TxtSignTimes \"7次\"", screen);
					Assert.Contains("button " + TimeTask + "m_BtnGet", screen);
					// The third daily row's progress is back at 0/1 on the new day.
					Assert.Contains(Rows + "[2]/m_TxtProgress \"0/1\"", screen);
				}
			}
		}

		[Fact]
		public void TaskTiersPayInTurnThenShowClaimed()
		{
			string save = NewSave();
			Edit(save, "CreditLocalData", d =>
			{
				// First throws if no task has the portId daily_merge.
				JsonNode merge = d["taskData"]["lstTasks"].AsArray().First(t => (string)t["portId"] == "daily_merge");
				// A count of 5 covers the first two targets (1 and 3), and the test expects every
				// tier to be claimable without any play.
				merge["current"] = 5;
				merge["completed"] = true;
			});
			using (var game = new GameSession(save))
			{
				game.Do("wait 3");
				game.Do("click MainPanel/m_BtnTask");
				int coins = Coins(game.Screen());
				// The tiers pay 500, 1000 and 2000; the row stays at index 0 between claims while
				// its reward text changes.
				foreach (int pt in new[] { 500, 1000, 2000 })
				{
					Assert.Contains(Rows + "[0]/m_TxtPt \"+" + pt + "\"", game.Screen());
					game.Do("click " + Rows + "[0]/m_BtnGet");
					game.Do("wait 1");
					coins += pt;
				}
				string screen = game.Screen();
				Assert.Equal(coins, Coins(screen));
				// After the last tier the button is off and reads as claimed.
				Assert.Contains(Rows + "[0]/m_BtnGet (not interactable)", screen);
				Assert.Contains(Rows + "[0]/m_BtnGet/m_TxtGet \"已领取\"", screen);
			}
		}

		[Fact]
		public void PlayTimeCountsEachMinuteOnce()
		{
			using (var game = NewPlayer())
			{
				// 61 seconds makes sure one whole minute has passed; the play-time row is the
				// fourth, with a target of 10.
				game.Do("wait 61");
				game.Do("click MainPanel/m_BtnTask");
				Assert.Contains(Rows + "[3]/m_TxtProgress \"1/10\"", game.Screen());
			}
		}

		[Fact]
		public void WheelCooldownKeepsTheButtonOffUntilItEnds()
		{
			string save = NewSave();
			// The cooldown ends 15 seconds from now; it is stored in GameData as Unix seconds in
			// text form.
			long end = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 15;
			Edit(save, "GameData", d => d["stampWheelActiveStr"] = end.ToString());
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnDraw");
				string screen = game.Screen();
				Assert.Contains("button CreditWheelPanel/m_BtnWheel (not interactable)", screen);
				// Less than a minute is left, so the timer text starts with 00:.
				Assert.Contains("text CreditWheelPanel/m_LeftTimeTxt \"00:", screen);
				// Sleeps in real time until one second past the end, or not at all if the end has
				// already passed, because the cooldown follows the wall clock and not the
				// program's wait.
				Thread.Sleep(TimeSpan.FromSeconds(Math.Max(end + 1 - DateTimeOffset.UtcNow.ToUnixTimeSeconds(), 0)));
				game.Do("wait 1");
				screen = game.Screen();
				// The name followed directly by a newline means there is no "not interactable"
				// suffix; carriage returns are removed so the check holds on any platform.
				Assert.Contains("button CreditWheelPanel/m_BtnWheel\n", screen.Replace("\r", ""));
				Assert.DoesNotContain("m_LeftTimeTxt", screen);
			}
		}
		#endregion

		#region helpers
		/// <summary>
		/// The end of a window over all the day but its first and last second: any time is inside.
		/// </summary>
		private const string AllDay = "23:59:59";

		/// <summary>
		/// A server of the test's own whose two time-limited windows run from 00:00 to end,
		/// Beijing time.
		/// </summary>
		private static RewardServer TimeTaskServer(string end)
		{
			return StartServer(c =>
			{
				// Window keys carry the suffixes 1 and 2, and both get the same start and end.
				foreach (string n in new[] { "1", "2" })
				{
					c["all"]["timetaskconfig"]["start_time" + n] = "00:00";
					c["all"]["timetaskconfig"]["end_time" + n] = end;
				}
			});
		}

		/// <summary>
		/// Makes the given day of the week the one to sign today.
		/// </summary>
		private static void SetSignDay(string save, int day)
		{
			Edit(save, "CreditLocalData", d =>
			{
				// Both counters hold the days already signed, so day - 1 makes day the next one to
				// sign; for example, day 7 stores 6.
				d["signData"]["signId"] = day - 1;
				d["signData"]["signCount"] = day - 1;
				d["signData"]["passDay"] = -1;
			});
		}
		#endregion
	}

	/// <summary>
	/// Shares the InProcess collection because its static data and save folder are the same ones
	/// that other in-process tests use.
	/// </summary>
	[Collection("InProcess")]
	public class SlotDrawTests
	{
		[Fact]
		public void SlotLandsOnTheFirstRowThePlayerQualifiesForUntilItsLimit()
		{
			InProcess.NewSave();
			TDSlotTable.metaData.Load();
			// Created before CreditLocalData.data is changed below.
			new CreditLocalInfoMgr();
			// Installed in the year before, a week later in the year than today.
			PlayerPrefs.SetString("game_first_install_time_9999", DateTime.Now.AddYears(-1).AddDays(7).ToString("yyyy-MM-dd"));
			CreditLocalData.data.signData.signCount = 7;

			CreditLocalData.data.strPt = "401000";
			// Day 7: the 0.5 row once, then the next row; day 2 takes the 0.3 row over 350000 points.
			Assert.Equal(new[] { 0.5f, 0.3f, 0.3f }, new[] { Draw(7), Draw(7), Draw(2) });
			// With only 1000 points no cash row applies, so day 2 and day 7 both land on 300
			// points.
			CreditLocalData.data.strPt = "1000";
			Assert.Equal(new[] { 300f, 300f }, new[] { Draw(2), Draw(7) });
		}

		private static float Draw(int type)
		{
			// Draw picks a row for this day type and keeps it as curConf, whose value is returned.
			SlotMgr.S.Draw(type);
			return SlotMgr.S.curConf.value;
		}
	}
}
