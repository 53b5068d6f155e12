/*
 * Drives the game through GameSession text commands ("click", "touch", "wait", "collide", "tap")
 * and checks the screen text it returns, read with Balls and Coins. Each test opens a session,
 * either a new player from NewPlayer or a prepared board from WithBoard, acts on it, and asserts
 * on panels, texts, sliders and ball positions and levels. A session is disposed before another is
 * opened on the same SaveDir, so the later session shows what the save kept. Chain merges
 * consecutive pairs from one board list, so tests that call it more than once move on to pairs not
 * yet used.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
	/// <summary>
	/// The board through the start program: BallMgr as GamingPanel starts it.
	/// Contacts come from `collide`; a dropped ball stays where the drag put it.
	/// </summary>
	public class GameplayTests
	{
		/// <summary>
		/// Paths as the screen text names them; commands take them after "click" or after "on".
		/// </summary>
		private const string AnyBtn = "GamingPanel/m_AnyBallBtn/m_Btn";
		private const string ForceBtn = "GamingPanel/m_ForceBallBtn/m_Btn";

		[Fact]
		public void DroppedBallsLandWhereDraggedAndTwoOfOneLevelMergeScoredAndSaved()
		{
			// Declared outside the using blocks so the reopened session can compare against what
			// the first one left.
			string saveDir;
			Ball merged;
			int score;
			using (var game = NewPlayer())
			{
				saveDir = game.SaveDir;
				// Every session that starts from a new or reopened save closes this panel before
				// its first touch.
				game.Do("click DailyRewardsPanel/m_BtnClose");
				// A touch that starts on a button drops nothing.
				game.Do("touch 500 640 on " + AnyBtn);
				// The one ball is the one in hand, so the touch on the button dropped nothing.
				Assert.Single(Balls(game.Screen()));
				// Each touch drags from x = 500 to the given x and waits 0.6 s before the next.
				foreach (int to in new[] { 220, 360, 640, 780, 570 })
				{
					game.Do("touch 500 " + to);
					game.Do("wait 0.6");
				}
				// A drag of d pixels puts the ball at d / 350 * 250; the next ball waits in hand at 0.
				var balls = Balls(game.Screen());
				// 220 is a drag of -280, and -280 / 350 * 250 = -200; 360 gives -100, 640 gives
				// 100, 780 gives 200 and 570 (70 px) gives 50.
				Assert.Equal(new[] { -200f, -100f, 100f, 200f, 50f, 0f }, balls.Select(b => b.X));
				// A fresh board deals only levels 1 to 4.
				Assert.All(balls, b => Assert.InRange(b.Level, 1, 4));
				// Take(5) leaves out the ball in hand. Five balls spread over four levels must
				// share a level, so First always finds a pair.
				var pair = balls.Take(5).GroupBy(b => b.Level).First(g => g.Count() > 1).ToList();
				game.Do($"collide {pair[0].Handle} {pair[1].Handle}");
				game.Do("wait 1");
				string screen = game.Screen();
				// The ball that survives keeps pair[0]'s handle; pair[1] goes, so six balls become
				// five.
				merged = Balls(screen).Single(b => b.Handle == pair[0].Handle);
				Assert.Equal(pair[0].Level + 1, merged.Level);
				Assert.Equal(5, Balls(screen).Count);
				// The score is 2 to the new level: two level-2 balls make level 3 and score 8. The
				// best score equals it because the player is new.
				score = 1 << merged.Level;
				Assert.Contains($"text GamingPanel/m_TxtCurScore \"得分: {score}\"", screen);
				Assert.Contains($"text GamingPanel/m_TxtBestScore \"记录: {score}\"", screen);
				// The progress is score / 2500 with up to three decimals: 8 gives 0.0032, shown as
				// "0.003".
				Assert.Contains("slider GamingPanel/m_SldProgress " + (score / 2500f).ToString("0.###"), screen);
			}
			// Reopened on the same save, with no wait and no touch.
			using (var game = new GameSession(saveDir))
			{
				string screen = game.Screen();
				Assert.Contains(Balls(screen), b => b.X == merged.X && b.Level == merged.Level);
				Assert.Equal(5, Balls(screen).Count);
				Assert.Contains($"text GamingPanel/m_TxtCurScore \"得分: {score}\"", screen);
			}

			// On a device whose numbers take a decimal comma, the ball comes back where it was.
			string commaSave = NewSave();
			using (var game = new GameSession(commaSave, locale: "de_DE.UTF-8"))
			{
				// As at the later restart, three seconds pass before the rewards panel is closed.
				game.Do("wait 3");
				game.Do("click DailyRewardsPanel/m_BtnClose");
				// A drag from 300 to 401 is 101 px, and 101 / 350 * 250 = 72.142..., which prints
				// as "72,14" under this locale.
				game.Do("touch 300 401");
				Assert.Contains("at (72,14, 0,00, 0,00)", game.Screen());
			}
			// Reopening under the same locale must read the saved position back unchanged.
			using (var game = new GameSession(commaSave, locale: "de_DE.UTF-8"))
			{
				Assert.Contains("at (72,14, 0,00, 0,00)", game.Screen());
			}
		}

		[Fact]
		public void SpecialBallButtonsSpendAChanceAndWithNoneLeftAnAdAddsOne()
		{
			using (var game = NewPlayer())
			{
				game.Do("click DailyRewardsPanel/m_BtnClose");
				game.Do("touch 500 640");
				game.Do("wait 0.6");
				// The first dropped ball, which both special balls are later made to touch.
				Ball target = Balls(game.Screen())[0];

				// The first click spends the only chance. The second click, half a second later,
				// is refused with a float and shows no count.
				game.Do("click " + AnyBtn);
				game.Do("wait 0.5");
				game.Do("click " + AnyBtn);
				string screen = game.Screen();
				Assert.Contains("float \"请先使用任意球!\"", screen);
				Assert.DoesNotContain("m_AnyBallBtn/m_TxtNum", screen);
				// This touch drops the special ball, which appears on screen as AnyBallPre.
				game.Do("touch 500 500");
				game.Do("collide AnyBallPre " + target.Handle);
				game.Do("wait 1");
				screen = game.Screen();
				// The any-ball lifts the ball it touches one level, with no score, and goes.
				Assert.Equal(target.Level + 1, Balls(screen).Single(b => b.Handle == target.Handle).Level);
				Assert.Contains("得分: 0", screen);
				Assert.DoesNotContain("AnyBallPre", screen);
				// With no chance left, a click adds one, and the count label reads 1.
				game.Do("click " + AnyBtn);
				screen = game.Screen();
				Assert.Contains("float \"任意球+1\"", screen);
				Assert.Contains("text GamingPanel/m_AnyBallBtn/m_TxtNum \"1\"", screen);

				// The same sequence for the force ball.
				game.Do("click " + ForceBtn);
				game.Do("wait 0.5");
				game.Do("click " + ForceBtn);
				screen = game.Screen();
				Assert.Contains("float \"请先使用快活球!\"", screen);
				Assert.DoesNotContain("m_ForceBallBtn/m_TxtNum", screen);
				game.Do("touch 500 500");
				game.Do("collide ForceBallPre " + target.Handle);
				game.Do("wait 1");
				screen = game.Screen();
				Assert.DoesNotContain("ForceBallPre", screen);
				// target still holds its first level, so this expects the level it reached through
				// the any-ball. The force ball's contact adds no level.
				Assert.Equal(target.Level + 1, Balls(screen).Single(b => b.Handle == target.Handle).Level);
				game.Do("click " + ForceBtn);
				screen = game.Screen();
				Assert.Contains("float \"快活球+1\"", screen);
				Assert.Contains("text GamingPanel/m_ForceBallBtn/m_TxtNum \"1\"", screen);
			}
		}

		[Fact]
		public void BallOnOverWallOffersReviveClearingLowBallsAndNoEndsTheGameIntoANewOne()
		{
			// WithBoard's first argument is the starting progress, as the chapter test shows. The
			// rest are the ball levels, and Y < 0 picks those board balls and leaves out the one
			// in hand.
			using (var game = WithBoard(0, 3, 12))
			{
				var board = Balls(game.Screen());
				game.Do($"collide {board[0].Handle} OverWall");
				string screen = game.Screen();
				Assert.Contains("panel RevivePanel", screen);
				// The No button only appears after the two-second wait below.
				Assert.DoesNotContain("RevivePanel/m_BtnNo", screen);
				// Paused: a touch drops nothing.
				game.Do("touch 500 640");
				Assert.Equal(board.Select(b => b.X), Balls(game.Screen()).Select(b => b.X));
				game.Do("wait 2");
				Assert.Contains("button RevivePanel/m_BtnNo", game.Screen());
				// Revive clears the balls at or below clamp(12 - 4, 5, 10) and play goes on.
				game.Do("click RevivePanel/m_BtnRevive");
				game.Do("wait 1.5");
				screen = game.Screen();
				Assert.DoesNotContain("panel RevivePanel", screen);
				Assert.Equal(new[] { 12 }, Balls(screen).Where(b => b.Y < 0).Select(b => b.Level));
				// A 140 px drag lands at 140 / 350 * 250 = 100, which shows that drops work again.
				game.Do("touch 500 640");
				game.Do("wait 0.6");
				Assert.Contains(Balls(game.Screen()), b => b.X == 100);

				// Second contact with the wall, this time refused with No.
				game.Do($"collide {board[1].Handle} OverWall");
				game.Do("wait 2");
				game.Do("click RevivePanel/m_BtnNo");
				screen = game.Screen();
				Assert.Contains("panel LevelFailedPanel", screen);
				Assert.Contains("text GamingPanel/m_TxtCurScore \"得分: 0\"", screen);
				Assert.Contains("text GamingPanel/m_TxtBestScore \"记录: 100\"", screen);
				Assert.Empty(Balls(screen));
				// Over: a touch drops nothing.
				game.Do("touch 500 640");
				Assert.Empty(Balls(game.Screen()));
				// After the restart only the new drop (at 100) and the ball in hand (at 0) are
				// listed, so the board started empty.
				game.Do("click LevelFailedPanel/m_BtnRestart");
				game.Do("wait 1.5");
				game.Do("touch 500 640");
				game.Do("wait 0.6");
				screen = game.Screen();
				Assert.DoesNotContain("panel LevelFailedPanel", screen);
				Assert.Equal(new[] { 100f, 0f }, Balls(screen).Select(b => b.X));
			}
		}

		[Fact]
		public void ReviveClearsAtLeastTheBallsUpToLevelFive()
		{
			using (var game = WithBoard(0, 4, 5, 6, 7))
			{
				// Index 3 is the level-7 ball. clamp(7 - 4, 5, 10) = 5 clears levels 4 and 5 and
				// leaves 6 and 7, checked with no wait.
				game.Do($"collide {Balls(game.Screen())[3].Handle} OverWall");
				game.Do("click RevivePanel/m_BtnRevive");
				Assert.Equal(new[] { 6, 7 }, Balls(game.Screen()).Where(b => b.Y < 0).Select(b => b.Level));
			}
		}

		[Fact]
		public void ExpPastTheChapterCarriesOverAndOpensLevelPassWhoseClaimPays()
		{
			// 2400 progress + 4096 from two level-11 balls: two chapters up, 1496 left.
			using (var game = WithBoard(2400, 11, 11))
			{
				int coins = Coins(game.Screen());
				var board = Balls(game.Screen());
				// Two level-11 balls make level 12, which scores 1 << 12 = 4096. 2400 + 4096 =
				// 6496, less two chapters of 2500 each is 1496, and 1496 / 2500 = 0.5984, shown as
				// 0.598.
				game.Do($"collide {board[0].Handle} {board[1].Handle}");
				game.Do("wait 1");
				string screen = game.Screen();
				Assert.StartsWith("panel LevelPassPanel", screen);
				Assert.Contains("text GamingPanel/m_TxtCurLevel \"3\"", screen);
				Assert.Contains("text GamingPanel/m_TxtTarLevel \"4\"", screen);
				Assert.Contains("slider GamingPanel/m_SldProgress 0.598", screen);
				// The pay offered is read from the "+N" coin text of the pass panel.
				int pay = int.Parse(Regex.Match(screen, "m_TxtCoin \"\\+(\\d+)").Groups[1].Value);
				game.Do("click LevelPassPanel/m_BtnGet");
				game.Do("wait 1");
				screen = game.Screen();
				Assert.DoesNotContain("panel LevelPassPanel", screen);
				Assert.Equal(coins + pay, Coins(screen));
			}
		}

		[Fact]
		public void ThreeQuickMergesOpenTheRedPacketWhoseClaimPaysOnTheServer()
		{
			// Six level-1 balls make three pairs for Chain.
			using (var game = WithBoard(0, 1, 1, 1, 1, 1, 1))
			{
				int coins = Coins(game.Screen());
				Chain(game, Balls(game.Screen()), 0, 3);
				string screen = game.Screen();
				Assert.StartsWith("panel CreditRedpackPopPanel", screen);
				// The pop-up first has no close button. The combo test clicks it only after
				// waiting two seconds.
				Assert.DoesNotContain("m_BtnClose", screen);
				game.Do("click CreditRedpackPopPanel/m_OPenPackButton");
				game.Do("wait 1");
				screen = game.Screen();
				Assert.StartsWith("panel CreditRedPacketPanel", screen);
				Assert.Contains("元", screen);
				game.Do("click CreditRedPacketPanel/m_GetButton");
				game.Do("wait 1");
				screen = game.Screen();
				Assert.DoesNotContain("panel CreditRedPacketPanel", screen);
				// Only a rise is checked, because the amount comes from the server.
				Assert.True(Coins(screen) > coins);
			}
		}

		[Fact]
		public void ComboNeedsMergesWithinItsWindowAndThreeOrFourWaitTheCooldown()
		{
			// 34 balls make 17 pairs, and the Chain calls below use pairs 0 through 16 exactly
			// once each.
			using (var game = WithBoard(0, Enumerable.Repeat(1, 34).ToArray()))
			{
				var board = Balls(game.Screen());
				// Merges 0.67 s apart are no combo.
				Chain(game, board, 0, 3, "wait 0.5");
				Assert.DoesNotContain("CreditRedpackPopPanel", game.Screen());
				// Three merges with the default 0.1 s wait between them.
				Chain(game, board, 3, 3);
				Assert.StartsWith("panel CreditRedpackPopPanel", game.Screen());
				game.Do("wait 2");
				game.Do("click CreditRedpackPopPanel/m_BtnClose");
				// Within the 120 s cooldown three merges open nothing, five always open it.
				game.Do("wait 30");
				Chain(game, board, 6, 3);
				Assert.DoesNotContain("CreditRedpackPopPanel", game.Screen());
				Chain(game, board, 9, 5);
				Assert.StartsWith("panel CreditRedpackPopPanel", game.Screen());
				game.Do("wait 2");
				game.Do("click CreditRedpackPopPanel/m_BtnClose");
				// By now well over 120 s have passed since the first pop-up, and three merges open
				// it again.
				game.Do("wait 90");
				Chain(game, board, 14, 3);
				Assert.StartsWith("panel CreditRedpackPopPanel", game.Screen());
				// Left by its back button, the red packet takes its ad away with it.
				game.Do("click CreditRedpackPopPanel/m_OPenPackButton");
				game.Do("wait 1");
				game.Do("click CreditRedPacketPanel/m_BackPanel");
				// Polls the session log for up to 5000 ms rather than reading the screen once.
				Assert.True(SpinWait.SpinUntil(() => game.Log.Contains("mix view RedPackMixView hidden"), 5000));
			}
		}

		[Fact]
		public void TwoTopLevelBallsLeaveTheBoardAndOpenTheRedPacket()
		{
			using (var game = WithBoard(0, 13, 13))
			{
				var board = Balls(game.Screen());
				// Checked with no wait: the pop-up is already open, no board ball is left, and the
				// score stays at its starting 100.
				game.Do($"collide {board[0].Handle} {board[1].Handle}");
				string screen = game.Screen();
				Assert.StartsWith("panel CreditRedpackPopPanel", screen);
				Assert.DoesNotContain(Balls(screen), b => b.Y < 0);
				Assert.Contains("得分: 100", screen);
			}
		}

		[Fact]
		public void OnlyEqualLevelsMergeAndTheRecycleWallTakesABall()
		{
			using (var game = WithBoard(0, 2, 3))
			{
				var board = Balls(game.Screen());
				// Levels 2 and 3 touch and both stay, and the score does not change.
				game.Do($"collide {board[0].Handle} {board[1].Handle}");
				game.Do("wait 1");
				string screen = game.Screen();
				Assert.Equal(new[] { 2, 3 }, Balls(screen).Where(b => b.Y < 0).Select(b => b.Level));
				Assert.Contains("得分: 100", screen);
				// board[0] is the level-2 ball, and it alone leaves the board.
				game.Do($"collide {board[0].Handle} RecycleWall");
				Assert.Equal(new[] { 3 }, Balls(game.Screen()).Where(b => b.Y < 0).Select(b => b.Level));
			}
		}

		[Fact]
		public void NewBallsFollowTheTopLevelOnTheBoardFromTheFirstAfterAStart()
		{
			// With a level-13 ball on the board, new balls are levels 4 to 7, the one in hand at a
			// start too.
			string saveDir;
			using (var game = WithBoard(0, 13))
			{
				saveDir = game.SaveDir;
				Assert.InRange(Balls(game.Screen()).Last().Level, 4, 7);
			}
			// Each of three further starts on the same save deals a ball in hand from 4 to 7, not
			// only the first start.
			for (int i = 0; i < 3; i++)
			{
				using (var game = new GameSession(saveDir))
				{
					Assert.InRange(Balls(game.Screen()).Last().Level, 4, 7);
				}
			}
			using (var game = new GameSession(saveDir))
			{
				game.Do("wait 3");
				game.Do("click DailyRewardsPanel/m_BtnClose");
				for (int i = 0; i < 3; i++)
				{
					game.Do("touch 500 640");
					game.Do("wait 0.6");
				}
				// Filtering on Y == 0 leaves out the prepared level-13 ball, which would fall
				// outside the 4 to 7 range.
				Assert.All(Balls(game.Screen()).Where(b => b.Y == 0), b => Assert.InRange(b.Level, 4, 7));
			}
		}

		[Fact]
		public void ATappedRedBagBallPaysOnceAfterTheDropDelay()
		{
			using (var game = WithBoard(0, 3, 7))
			{
				// The handle of the level-7 ball.
				string red = Balls(game.Screen())[1].Handle;
				int coins = Coins(game.Screen());
				game.Do("tap " + red);
				game.Do("wait 1");
				// Before the delay a tap pays nothing.
				Assert.Equal(coins, Coins(game.Screen()));
				// Every DAILY_DROP_DELAY (30 s) the first level-7 ball turns into a red bag.
				game.Do("wait 30");
				game.Do("tap " + red);
				game.Do("wait 1");
				int paid = Coins(game.Screen()) - coins;
				Assert.InRange(paid, 1, 2999);
				// A second tap on the same ball pays nothing more.
				game.Do("tap " + red);
				game.Do("wait 1");
				Assert.Equal(coins + paid, Coins(game.Screen()));
			}
		}

		#region helpers
		/// <summary>
		/// Merges the pairs board[2 * pair], board[2 * pair + 1], ... one after the other, each contact
		/// 0.27 s after the last (or with the given wait between them), then lets the combo window end.
		/// </summary>
		private static void Chain(GameSession game, List<Ball> board, int pair, int count, string between = "wait 0.1")
		{
			// The indexes refer to board as it was read before any merge, so board must hold at
			// least 2 * (pair + count) balls. Callers pass the start of pairs not yet merged.
			for (int i = pair; i < pair + count; i++)
			{
				game.Do($"collide {board[2 * i].Handle} {board[2 * i + 1].Handle}");
				game.Do(between);
			}
			// Lets the combo window close, so the next call starts a new count.
			game.Do("wait 1");
		}
		#endregion
	}
}
