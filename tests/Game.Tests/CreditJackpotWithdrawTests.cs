/*
 * Plays the game end to end through GameSession: tests send text commands (click, type, toggle,
 * open, wait, back) with Do and assert on lines of the Screen() dump, such as a panel, a text
 * value, a button marked not interactable or a float message. Each using block is one start of the
 * program, and Edit changes the save folder between starts. CreditJackpotDrawTests instead calls
 * the draw and fragment code in process, after its constructor makes a new save, loads the credit
 * tables and builds the two info managers. Its InProcess collection keeps xUnit from running it
 * alongside other classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Ixberex;
using SydaTia.Game;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
	/// <summary>
	/// The jackpot and its extra chances and prizes, egg draws, invitation, ranking, withdraw, the
	/// credit main panel, pop-up prizes, offline and star rewards, settings, logout and privacy, run
	/// from the start program. Panels that no code opens are opened with "open"; a state that play
	/// would take long to reach (a level, ten fragments, a past round) is written into the save
	/// between starts.
	/// </summary>
	public class CreditJackpotWithdrawTests
	{
		/// <summary>
		/// Screen lines name each object by its path under the panel, so these prefixes build those
		/// paths; More is the container that holds the jackpot's tasks (Task1, Task37, Task38).
		/// </summary>
		private const string Jackpot = "CreditJackpotPanel/";
		private const string More = Jackpot + "m_MoreContainer/";
		private const string Commit = "CreditWithdrawCommitPanel/";

		#region features
		[Fact]
		public void JackpotDrawsUntilTheChancesRunOutThenShowsTheTip()
		{
			using (var game = NewPlayer())
			{
				game.Do("click MainPanel/m_BtnAct");
				Assert.Contains("text " + Jackpot + "m_TextDrawNum \"当前剩余8次机会\"", game.Screen());
				// i is the count each draw should leave: eight draws take the new player's 8
				// chances down to 0, and the click after the loop is the ninth.
				for (int i = 7; i >= 0; i--)
				{
					// Back and in again halfway: the panel is reused, its buttons must still work.
					if (i == 4)
					{
						game.Do("click " + Jackpot + "m_BtnBack0");
						game.Do("click MainPanel/m_BtnAct");
					}
					game.Do("click " + Jackpot + "m_BtnDraw");
					game.Do("wait 3");
					string screen = game.Screen();
					Assert.Contains("text CreditJackpotPopPanel/m_TxtReward \"奖励:", screen);
					Assert.Contains(Jackpot + "m_TextDrawNum \"当前剩余" + i + "次机会\"", screen);
					// Closing the draw's pop-up brings up GetPropertyPanel, which is dismissed
					// with its Get button before the next draw.
					game.Do("click CreditJackpotPopPanel/m_BtnClose");
					Assert.Contains("text GetPropertyPanel/m_TxtReward \"获得", game.Screen());
					game.Do("click GetPropertyPanel/m_BtnGet");
				}
				game.Do("click " + Jackpot + "m_BtnDraw");
				string tip = game.Screen();
				Assert.Contains("text CreditPoptipPanel/m_TxtTitle \"抽奖次数不足\"", tip);
				Assert.DoesNotContain("panel CreditJackpotPopPanel", tip);
			}
		}

		[Fact]
		public void LevelAndAdTasksEachGiveAnExtraChance()
		{
			string save = NewSave();
			// Sets the saved level to 2; the level task still shows as not interactable until a
			// task event makes it read the level.
			Edit(save, "GameData", d => d["gamingData"]["chapter"] = 2);
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnAct");
				Assert.Contains("button " + More + "Task1/m_GetBtn (not interactable)", game.Screen());
				// The ad task's view is a task event, on which the level task reads the level.
				game.Do("click " + More + "Task37/m_GetBtn");
				game.Do("wait 1");
				string screen = game.Screen();
				// The new player's 8 chances plus one for the ad view; the level task's claim
				// below makes it 10.
				Assert.Contains(Jackpot + "m_TextDrawNum \"当前剩余9次机会\"", screen);
				Assert.Contains("button " + More + "Task37/m_GetBtn (not interactable)", screen);

				game.Do("click " + More + "Task1/m_GetBtn");
				game.Do("wait 1");
				screen = game.Screen();
				Assert.Contains("float \"获得升到2级\"", screen);
				Assert.Contains(Jackpot + "m_TextDrawNum \"当前剩余10次机会\"", screen);
				// Claiming moves the level task on to the next level's goal.
				Assert.Contains(More + "Task1/m_TitleTxt \"升到3级\"", screen);
			}

			// The claimed task keeps its own id in the save, so the next start loads it. On the next
			// day the ad task, at its cap the day before, pays again.
			Edit(save, "CreditJackpotData", d => d["m_ADTask"]["current"] = 11);
			// Moves the saved start date back one day, parsed and written again as yyyy-MM-dd, so
			// this start counts as a new day.
			Edit(save, "PlayerPrefs", p => p["Credit_StartDate"] = DateTime.Parse((string)p["Credit_StartDate"]).AddDays(-1).ToString("yyyy-MM-dd"));
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnAct");
				// Task2 with the level-3 goal: the claimed task's id was saved, so the list
				// resumes from it rather than from Task1.
				Assert.Contains(More + "Task2/m_TitleTxt \"升到3级\"", game.Screen());
				game.Do("click " + More + "Task37/m_GetBtn");
				game.Do("wait 1");
				// 9, as after the first day's view, although the saved count was 11.
				Assert.Contains(Jackpot + "m_TextDrawNum \"当前剩余9次机会\"", game.Screen());
			}

			// The tenth view, left unpaid when the game ended, is paid on the next start.
			Edit(save, "CreditJackpotData", d => { d["m_ADTask"]["current"] = 10; d["m_ADTask"]["completed"] = true; });
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnAct");
				game.Do("click " + More + "Task37/m_GetBtn");
				game.Do("wait 1");
				// One more than the 9 that a single view gives above: the tenth view left unpaid
				// is paid as well as this one.
				Assert.Contains(Jackpot + "m_TextDrawNum \"当前剩余10次机会\"", game.Screen());
			}
		}

		[Fact]
		public void PrizesAreClaimedWhenThePiecesSufficeElseTheTipAndTheAddressFormKeepsItsFields()
		{
			string save = NewSave();
			Edit(save, "CreditJackpotData", d => d["m_TotalCoinsChip"] = 10);
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnAct");
				Assert.Contains(Jackpot + "m_PrizeGroup/PrizeCoinBag/m_Label \"金豆礼包碎片:10/10\"", game.Screen());
				game.Do("click " + Jackpot + "m_PrizeGroup/PrizeCoinBag/m_RequestButton");
				game.Do("wait 1");
				string screen = game.Screen();
				// A new player holds 1000 (1000 + 150 = 1150 in the pop-up prize test), so the
				// coin bag pays 3888; claiming takes all ten pieces and disables its button.
				Assert.Contains("金豆:4888", screen);
				Assert.Contains(Jackpot + "m_PrizeGroup/PrizeCoinBag/m_Label \"金豆礼包碎片:0/10\"", screen);
				Assert.Contains("button " + Jackpot + "m_PrizeGroup/PrizeCoinBag/m_RequestButton (not interactable)", screen);

				game.Do("click " + Jackpot + "m_PrizeGroup/m_BtnAddress");
				screen = game.Screen();
				// The address button needs ten phone pieces; with none it shows the tip and the
				// form stays closed.
				Assert.Contains("text CreditPoptipPanel/m_TxtTitle \"碎片不足\"", screen);
				Assert.DoesNotContain("panel CreditPrizeAddressPanel", screen);
			}

			// Ten phone pieces open the address form, which keeps what was typed, and claim the phone
			// without the coin-bag pieces.
			Edit(save, "CreditJackpotData", d => { d["m_PhoneChip"] = 10; d["m_TotalPhoneChip"] = 10; d["m_TotalCoinsChip"] = 10; });
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnAct");
				game.Do("click " + Jackpot + "m_PrizeGroup/m_BtnAddress");
				game.Do("type CreditPrizeAddressPanel/m_InputName 张三");
				game.Do("click CreditPrizeAddressPanel/m_BtnConfirm");
				game.Do("click " + Jackpot + "m_PrizeGroup/m_BtnAddress");
				// The confirmed name is still in the field when the form is opened again within
				// the same start.
				Assert.Contains("input CreditPrizeAddressPanel/m_InputName \"张三\"", game.Screen());
				game.Do("click CreditPrizeAddressPanel/m_BtnBack");
				game.Do("click " + Jackpot + "m_PrizeGroup/PrizePhone/m_RequestButton");
				game.Do("wait 1");
				string screen = game.Screen();
				Assert.Contains(Jackpot + "m_PrizeGroup/PrizePhone/m_Label \"手机碎片:0/10\"", screen);
				// Claiming the phone takes only its own ten pieces; the coin bag's ten stay.
				Assert.Contains(Jackpot + "m_PrizeGroup/PrizeCoinBag/m_Label \"金豆礼包碎片:10/10\"", screen);
			}
		}

		[Fact]
		public void EggDrawAndEggBreakSpendTheirDailyCountsKeptAfterARestart()
		{
			string save;
			using (var game = NewPlayer())
			{
				save = game.SaveDir;
				game.Do("open CreditUI.CreditDrawPanel");
				Assert.Contains("text CreditDrawPanel/m_TxtLeft \"剩余10次\"", game.Screen());
				// A new player has 10 egg draws; one draw leaves 9 and shows the reward as a
				// float.
				game.Do("click CreditDrawPanel/m_BtnDraw");
				game.Do("wait 1.5");
				string screen = game.Screen();
				Assert.Contains("text CreditDrawPanel/m_TxtLeft \"剩余9次\"", screen);
				Assert.Contains("float \"获得", screen);
				game.Do("click CreditDrawPanel/m_BtnClose");

				int coins = Coins(game.Screen());
				game.Do("open CreditUI.CreditBreakEggPanel");
				Assert.Contains("text CreditBreakEggPanel/m_TxtLeft \"剩余3次\"", game.Screen());
				game.Do("click CreditBreakEggPanel/m_BtnDraw");
				game.Do("wait 1");
				// Breaking an egg pays at least 20 on top of the coins read before it; the exact
				// amount isn't checked.
				Assert.True(Coins(game.Screen()) >= coins + 20);
			}
			using (var game = new GameSession(save))
			{
				game.Do("open CreditUI.CreditDrawPanel");
				// Both counts come back as they were left, 9 draws and 2 of the 3 breaks, so they
				// are saved rather than reset by the new start.
				Assert.Contains("text CreditDrawPanel/m_TxtLeft \"剩余9次\"", game.Screen());
				game.Do("click CreditDrawPanel/m_BtnClose");
				game.Do("open CreditUI.CreditBreakEggPanel");
				Assert.Contains("text CreditBreakEggPanel/m_TxtLeft \"剩余2次\"", game.Screen());
			}
		}

		[Fact]
		public void InvitedPlayerBindsTheInvitersCodeAndAWrongCodeShowsTheServersMessage()
		{
			using (var inviter = NewPlayer())
			using (var invited = NewPlayer())
			{
				inviter.Do("click MainPanel/m_BtnInvite");
				string line = Line(inviter.Screen(), "CreditInvitationPanel/m_TxtCode");
				// The code is the text after the colon in the code label, without its closing
				// quote.
				string code = line.Substring(line.IndexOf(':') + 1).TrimEnd('"');
				inviter.Do("click CreditInvitationPanel/m_BtnCopyCode");
				inviter.Do("click CreditInvitationPanel/m_BtnBack");

				invited.Do("open CreditUI.CreditGetInvitationPanel");
				// A code the server doesn't know: its message shows in the common pop-up, and the
				// invited player stays on the form.
				invited.Do("type CreditGetInvitationPanel/m_InputCode 0000");
				invited.Do("click CreditGetInvitationPanel/m_BtnConfirm");
				Assert.Contains("text CreditCommonPopPanel/m_TxtWarning \"邀请码不存在\"", invited.Screen());
				invited.Do("click CreditCommonPopPanel/m_BtnBack");
				// Sent in lower case, so the inviter's code is accepted in that case too.
				invited.Do("type CreditGetInvitationPanel/m_InputCode " + code.ToLowerInvariant());
				invited.Do("click CreditGetInvitationPanel/m_BtnConfirm");
				string screen = invited.Screen();
				Assert.Contains("float \"成功受邀,奖励1000金豆\"", screen);
				// The invited player's 1000 plus the 1000 reward.
				Assert.Contains("金豆:2000", screen);
				Assert.DoesNotContain("panel CreditGetInvitationPanel", screen);

				inviter.Do("click MainPanel/m_BtnInvite");
				screen = inviter.Screen();
				// The inviter's panel, opened again, counts one invited player and 1000 earned.
				Assert.Contains("text CreditInvitationPanel/m_TxtStatus \"1<size=24>人</size>\"", screen);
				Assert.Contains("text CreditInvitationPanel/m_TxtReward \"1000<size=24>金豆</size>\"", screen);

				// The jackpot's invite task now pays 2 phone pieces.
				inviter.Do("click CreditInvitationPanel/m_BtnBack");
				inviter.Do("click MainPanel/m_BtnAct");
				inviter.Do("click " + More + "Task38/m_GetBtn");
				inviter.Do("wait 1");
				// Two pieces out of the ten the phone prize takes.
				Assert.Contains(Jackpot + "m_PrizeGroup/PrizePhone/m_Label \"手机碎片:2/10\"", inviter.Screen());
			}
		}

		[Fact]
		public void RankingMergesTheServersUsersWithTheRemoteOnesAndShowsTheOwnPlace()
		{
			using (var game = NewPlayer())
			{
				// Points above the remote users' and most test players', so the place is on the list.
				game.EarnOffline(50000);
				// The player's name is the quoted text of the main panel's name label.
				string name = Line(game.Screen(), "MainPanel/m_TxtUserName").Split('"')[1];
				game.Do("click MainPanel/m_BtnRank");
				string screen = game.Screen();
				string self = Line(screen, "CreditRankPanel/m_TxtSelf");
				int place = int.Parse(self.Substring(self.IndexOf(':') + 1).TrimEnd('"'));
				// Rows count from 0, so place n is on Row n-1.
				Assert.Contains("CreditRankPanel/m_LstView/Row" + (place - 1) + "/m_TxtName \"" + name + "\"", screen);
				Assert.Contains("m_TxtName \"快乐小球\"", screen);
				// Reads the values of rows 0 to 49 and checks that they never rise from one row to
				// the next.
				int[] values = Enumerable.Range(0, 50).Select(i => Line(screen, "CreditRankPanel/m_LstView/Row" + i + "/m_TxtValue"))
					.Select(l => int.Parse(l.Split('"')[1])).ToArray();
				Assert.Equal(values.OrderByDescending(v => v), values);
			}
		}

		[Fact]
		public void WithdrawOfATierTakesThePointsAndClosesTheTierAtItsLimit()
		{
			using (var game = NewPlayer(wechat: true))
			{
				OpenWithdraw(game);
				game.Do("click CreditWithdrawPanel/m_BtnWithdraw");
				// The new player's 1000 beans are not enough for the tier selected when the panel
				// opens.
				Assert.Contains("float \"金豆不足\"", game.Screen());
				game.Do("click CreditWithdrawPanel/m_BtnBack");

				// Away for 1000 s, the offline reward doubled by its ad: 2000 points.
				game.EarnOffline(1000);
				game.Do("click CreditMainPanel/m_BtnWithdraw");
				game.Do("toggle CreditWithdrawPanel/m_ToggleGroup/Tier1 on");
				game.Do("click CreditWithdrawPanel/m_BtnWithdraw");
				game.Do("click " + Commit + "m_BtnWithdraw");
				// An empty name and ID give one float and an unticked agreement another; only with
				// both right is the request sent.
				Assert.Contains("float \"姓名或身份证号不能为空\"", game.Screen());
				game.Do("type " + Commit + "m_InputName 张三");
				game.Do("type " + Commit + "m_InputID 110101199001011234");
				game.Do("toggle " + Commit + "m_TogRead off");
				game.Do("click " + Commit + "m_BtnWithdraw");
				Assert.Contains("float \"请先阅读并同意结算协议！\"", game.Screen());
				game.Do("toggle " + Commit + "m_TogRead on");
				game.Do("click " + Commit + "m_BtnWithdraw");
				string screen = game.Screen();
				Assert.Contains("float \"提现申请已提交，请耐心等待到账\"", screen);
				// All 1000 + 2000 = 3000 beans go, so tier 1 costs 3000 (as in the guest test
				// below, 51000 to 48000).
				Assert.Contains("金豆:0", screen);

				// Sent again, the server refuses: its message shows at once, with no wait left up.
				game.Do("click " + Commit + "m_BtnWithdraw");
				screen = game.Screen();
				Assert.Contains("text CreditCommonPopPanel/m_TxtWarning \"该档位提现次数已用完\"", screen);
				Assert.DoesNotContain("panel CreditServerConnectPanel", screen);
				// Waits 11 seconds so that a request timeout, had one been left running, would
				// have shown its message by now.
				game.Do("wait 11");
				Assert.DoesNotContain("网络超时", game.Screen());
				game.Do("click CreditCommonPopPanel/m_BtnBack");
				game.Do("click " + Commit + "m_BtnBack");
				game.Do("click CreditWithdrawPanel/m_BtnBack");
				game.Do("click CreditMainPanel/m_BtnWithdraw");
				screen = game.Screen();
				Assert.DoesNotContain("m_ToggleGroup/Tier1", screen);
				// Tier 1, at its limit, is no longer listed, and the need shown is now 10000.
				Assert.Contains("text CreditWithdrawPanel/m_TxtNeed \"所需金豆 10000\"", screen);
			}

			// With no tiers saved and the server out of reach, the panel opens with none.
			string save = NewSave();
			// An empty saved tier list, with port 1 on the local host where no server answers,
			// leaves nothing to fill the tier group.
			Edit(save, "CreditLocalData", d => d["withdrawData"]["lstItems"] = new JsonArray());
			using (var game = new GameSession(save, serverUrl: "http://127.0.0.1:1"))
			{
				game.Do("wait 3");
				OpenWithdraw(game);
				string screen = game.Screen();
				Assert.StartsWith("panel CreditWithdrawPanel", screen);
				Assert.DoesNotContain("m_ToggleGroup/Tier", screen);
			}
		}

		[Fact]
		public void CreditMainPanelButtonsOpenTheirPanelsAndTheAdBonusPaysOnceADay()
		{
			using (var game = NewPlayer())
			{
				game.Do("open CreditUI.CreditTopEntryPanel");
				game.Do("click CreditTopEntryPanel/m_BtnEnter");
				game.Do("click CreditMainPanel/m_BtnMoreAd");
				game.Do("wait 1");
				// The first ad bonus of the day takes the shown tokens to 1100; a second click on
				// the same day only shows a float.
				Assert.Contains("text CreditMainPanel/m_TxtTokens \"1100\"", game.Screen());
				game.Do("click CreditMainPanel/m_BtnMoreAd");
				Assert.Contains("float \"今日次数已用完，明天再来吧\"", game.Screen());
				game.Do("click CreditMainPanel/m_BtnShare");

				// Each main-panel button with the panel it opens and that panel's back button; the
				// jackpot's back button is m_BtnBack0.
				var buttons = new Dictionary<string, (string panel, string back)>
				{
					["m_BtnWithdraw"] = ("CreditWithdrawPanel", "m_BtnBack"),
					["m_BtnWheel"] = ("CreditWheelPanel", "m_BtnBack"),
					["m_BtnJackpot"] = ("CreditJackpotPanel", "m_BtnBack0"),
				};
				foreach (var button in buttons)
				{
					game.Do("click CreditMainPanel/" + button.Key);
					Assert.StartsWith("panel " + button.Value.panel, game.Screen());
					game.Do("click " + button.Value.panel + "/" + button.Value.back);
				}
				// The achievement panel is not closed first: the main panel's back button is
				// pressed with it still open, and the main panel must be gone afterwards.
				game.Do("click CreditMainPanel/m_BtnAchieve");
				Assert.StartsWith("panel CreditAchievementPanel", game.Screen());
				game.Do("click CreditMainPanel/m_BtnBack");
				Assert.DoesNotContain("panel CreditMainPanel", game.Screen());
			}
		}

		[Fact]
		public void PopUpPrizeCoinPaysItsAmount()
		{
			using (var game = NewPlayer())
			{
				game.Do("open CreditUI.CreditPopPrizePanel");
				game.Do("wait 1");
				Assert.Contains("text CreditPopPrizePanel/m_Coins/Coin4/m_TxtGas \"+150\"", game.Screen());
				game.Do("click CreditPopPrizePanel/m_Coins/Coin4/m_BtnCoin");
				// Clicked twice, yet 1150 is a single payment of 150 on top of the new player's
				// 1000.
				game.Do("click CreditPopPrizePanel/m_Coins/Coin4/m_BtnCoin");
				game.Do("wait 1");
				Assert.Contains("金豆:1150", game.Screen());
			}
		}

		[Fact]
		public void OfflineRewardPaysItsAmountAndStarRewardAddsBallChances()
		{
			using (var game = NewPlayer())
			{
				game.Do("open UIID.OfflinePanel 300");
				Assert.Contains("text OfflinePanel/m_TxtReward \"+300壕气值\"", game.Screen());
				game.Do("click OfflinePanel/m_BtnClose");
				game.Do("wait 1");
				// Closing the panel, not its ad, pays the 300 shown: 1000 + 300.
				Assert.Contains("金豆:1300", game.Screen());

				game.Do("open UIID.StarRewardsPanel");
				// The reward count is the number after × in the rewards label.
				string num = Line(game.Screen(), "StarRewardsPanel/m_TxtRewardsNum").Split('×')[1].TrimEnd('"');
				game.Do("click StarRewardsPanel/m_BtnGet");
				string screen = game.Screen();
				// Passes if either ball button's count is that number plus 1.
				Assert.Contains(new[] { "m_AnyBallBtn", "m_ForceBallBtn" }, b => Line(screen, "GamingPanel/" + b + "/m_TxtNum").EndsWith("\"" + (1 + int.Parse(num)) + "\""));
			}
		}

		[Fact]
		public void SettingsKeepMusicAndVibrationOffAfterARestartAndOpenTheLinks()
		{
			string save;
			using (var game = NewPlayer())
			{
				save = game.SaveDir;
				game.Do("open UIID.SettingPanel");
				game.Do("toggle SettingPanel/m_ToggleButtonMusic/m_Toggle off");
				game.Do("toggle SettingPanel/m_ToggleButtonVibrate/m_Toggle off");
				// The text Do returns holds the opened link as a url line with the address under
				// the server URL.
				Assert.Contains("url " + GameSession.ServerUrl + "/pages/faq", game.Do("click SettingPanel/m_BtnQA"));
				Assert.Contains("url " + GameSession.ServerUrl + "/pages/user", game.Do("click SettingPanel/m_BtnUA"));
				Assert.Contains("url " + GameSession.ServerUrl + "/pages/privacy", game.Do("click SettingPanel/m_BtnPA"));
			}
			using (var game = new GameSession(save))
			{
				game.Do("open UIID.SettingPanel");
				string screen = game.Screen();
				Assert.Contains("toggle SettingPanel/m_ToggleButtonMusic/m_Toggle off", screen);
				Assert.Contains("toggle SettingPanel/m_ToggleButtonVibrate/m_Toggle off", screen);
				// The main panel's sound toggle follows the saved music setting after the restart.
				Assert.Contains("toggle MainPanel/m_ToggleSound off", screen);
				game.Do("back");
				Assert.DoesNotContain("panel SettingPanel", game.Screen());
			}
		}

		[Fact]
		public void LogoutRequestIsRefusedUntickedAndSentTicked()
		{
			using (var game = NewPlayer())
			{
				game.Do("open UIID.SettingPanel");
				game.Do("click SettingPanel/m_BtnLogout");
				game.Do("click CreditLogoutPanel/m_BtnAgree");
				string screen = game.Screen();
				// Unticked, the request is refused with a float and the logout panel stays on top;
				// ticked, it is sent and the screen goes back to settings.
				Assert.Contains("float \"请您确认阅读协议,或者点击取消退出\"", screen);
				Assert.StartsWith("panel CreditLogoutPanel", screen);
				game.Do("toggle CreditLogoutPanel/m_ToggleOn on");
				game.Do("click CreditLogoutPanel/m_BtnAgree");
				screen = game.Screen();
				Assert.Contains("float \"帐号注销申请已成功提交\"", screen);
				Assert.StartsWith("panel SettingPanel", screen);
			}
		}

		[Fact]
		public void PrivacyDisagreeStaysAndAgreeGoesOnToTheLogin()
		{
			// A session with no save starts at the privacy panel.
			using (var game = new GameSession())
			{
				game.Do("click CreditPrivacyPanel/m_BtnDisAgree");
				string screen = game.Screen();
				Assert.Contains("float \"请您同意授权，否则无法使用本APP\"", screen);
				Assert.StartsWith("panel CreditPrivacyPanel", screen);
				game.Do("click CreditPrivacyPanel/m_BtnAgree");
				Assert.StartsWith("panel CreditLoginPanel", game.Screen());
			}
		}
		#endregion

		#region rules
		[Fact]
		public void FragmentsAreClearedOnceTheirRoundIsOver()
		{
			string save = NewSave();
			// Two days ago in Unix milliseconds; the save keeps this stamp as a string.
			long over = DateTimeOffset.UtcNow.AddDays(-2).ToUnixTimeMilliseconds();
			Edit(save, "CreditJackpotData", d =>
			{
				d["m_TotalCoinsChip"] = 5;
				d["m_curRoundOverTimeStamp"] = over.ToString();
			});
			using (var game = new GameSession(save))
			{
				game.Do("click MainPanel/m_BtnAct");
				// The 5 pieces of the ended round are gone when the panel is opened.
				Assert.Contains(Jackpot + "m_PrizeGroup/PrizeCoinBag/m_Label \"金豆礼包碎片:0/10\"", game.Screen());
			}
		}

		[Fact]
		public void TiersAboveThreeYuanNeedTheInvitationsAndAGuestBindsWechatToWithdraw()
		{
			using (var game = NewPlayer())
			{
				// 25000 s away, doubled by the ad, gives 50000, so the player holds 51000.
				game.EarnOffline(25000);
				OpenWithdraw(game);
				game.Do("toggle CreditWithdrawPanel/m_ToggleGroup/Tier3 on");
				game.Do("click CreditWithdrawPanel/m_BtnWithdraw");
				// Tier 3 brings up the confirm panel, whose rule text asks for one invited friend.
				Assert.Contains("text CreditWithdrawConfirmPanel/m_TxtRule \"邀请1位好友", game.Screen());
				game.Do("click CreditWithdrawConfirmPanel/m_BtnBack");

				game.Do("toggle CreditWithdrawPanel/m_ToggleGroup/Tier1 on");
				game.Do("click CreditWithdrawPanel/m_BtnWithdraw");
				game.Do("type " + Commit + "m_InputName 张三");
				game.Do("type " + Commit + "m_InputID 110101199001011234");
				game.Do("click " + Commit + "m_BtnWithdraw");
				string screen = game.Screen();
				// A player started without the WeChat flag is refused at the commit form until
				// WeChat is bound, and the beans stay at 51000.
				Assert.Contains("float \"请先绑定微信账号！\"", screen);
				Assert.Contains("金豆:51000", screen);

				// Binding WeChat from the form lets the same withdraw through.
				game.Do("click " + Commit + "m_BtnBind");
				game.Do("wait 1");
				game.Do("click " + Commit + "m_BtnWithdraw");
				game.Do("wait 1");
				// 51000 - 3000: tier 1 costs 3000, as in the withdraw test.
				Assert.Contains("金豆:48000", game.Screen());
			}
		}
		#endregion

		#region helpers
		private static void OpenWithdraw(GameSession game)
		{
			game.Do("open CreditUI.CreditTopEntryPanel");
			game.Do("click CreditTopEntryPanel/m_BtnEnter");
			game.Do("click CreditMainPanel/m_BtnWithdraw");
		}
		#endregion
	}

	[Collection("InProcess")]
	public class CreditJackpotDrawTests
	{
		public CreditJackpotDrawTests()
		{
			// xUnit builds the class anew for each test, so each test starts from a new save with
			// the tables loaded again.
			InProcess.NewSave();
			TDTableMetaData[] tables =
			{
				TDCreditConstTable.metaData, TDCreditAchievementTable.metaData, TDCreditTaskTable.metaData, TDCreditWithdrawTable.metaData, TDCreditPrizeTable.metaData,
				TDCreditJPTaskTable.metaData, TDCreditJackpotItemTable.metaData, TDCreditDrawRuleTable.metaData, TDDrawItemTable.metaData,
			};
			Array.ForEach(tables, t => t.Load());
			// The managers are built only for what their constructors set up; the objects
			// themselves are not kept.
			new CreditLocalInfoMgr();
			new CreditJPInfoMgr();
		}

		[Fact]
		public void DrawsLeaveOutCappedItemsAndGiveTheGuaranteedOnes()
		{
			CreditJackpotData data = CreditJackpotData.data;
			// Item 1 (0.5 phone pieces) is guaranteed at the 10th draw, until it was drawn once.
			data.m_CurrentDrawnCount = 10;
			Assert.Equal(1, CreditJackpotMgr.S.GetRandomDrawId());
			// The phone pieces at their caps (3, 3 and 1 pieces) come out no more.
			data.GetSingleDrawItemData(1).m_DrawNum = 6;
			data.GetSingleDrawItemData(4).m_DrawNum = 3;
			data.GetSingleDrawItemData(7).m_DrawNum = 10;
			// 400 draws should turn up each id that is left, and 1, 4 and 7 must never appear.
			var drawn = new HashSet<int>(Enumerable.Range(0, 400).Select(i => CreditJackpotMgr.S.GetRandomDrawId()));
			Assert.Equal(new[] { 0, 2, 3, 5, 6 }, drawn.OrderBy(i => i));

			// Egg-draw rules with a daily limit are left out once drawn that often today.
			CreditLocalData.data.drawData.lstDrawnIds.AddRange(new[] { 2, 2, 4 });
			var rules = new HashSet<int>(Enumerable.Range(0, 200).Select(i => CreditDrawMgr.S.GetRandomTarId()));
			Assert.Equal(new[] { 1, 3 }, rules.OrderBy(i => i));
		}

		[Fact]
		public void FragmentCapsRefuseChangesPastThem()
		{
			CreditJackpotData data = CreditJackpotData.data;
			// +10 fills the bag and -10 empties it; -1 would go below 0 and is refused, leaving 0.
			data.AddCoinBagPiece(10);
			data.AddCoinBagPiece(-10);
			data.AddCoinBagPiece(-1);
			Assert.Equal(0, data.m_TotalCoinsChip);

			// Phone pieces stop at the 10 that the phone prize takes.
			data.AddSuperPhoneChips(9.5);
			data.AddPhoneChips(0.5);
			data.AddPhoneChips(0.5);
			data.AddPhoneChips(-11);
			Assert.Equal(10, data.m_TotalPhoneChip);
		}
	}
}
