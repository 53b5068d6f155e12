/*
 * Starts a new player, drops one ball and keeps that screen. It then reopens the same save and
 * checks that the login is skipped, the same user name shows and the dropped ball lies where it
 * did. It also checks that a WeChat login gives a WeChat user with the same 1000 starting coins.
 */
using Xunit;
using static Game.Tests.GameSession;

namespace Game.Tests
{
	public class StartUpTests
	{
		[Fact]
		public void FirstStartLogsInAndSecondStartComesBackToTheSameUser()
		{
			string saveDir;
			string first;
			using (var game = NewPlayer())
			{
				saveDir = game.SaveDir;
				// Before the drop, body 3 is the ball in hand. After the drop, body 4 is the new
				// one.
				Assert.Contains("body 3 BallPre", game.Screen());
				game.Do("click DailyRewardsPanel/m_BtnClose");
				game.Do("touch 500 600");
				game.Do("wait 1");
				first = game.Screen();
			}
			Assert.Contains("panel MainPanel", first);
			Assert.Contains("text MainPanel/m_TxtCoins \"金豆:1000\"", first);
			Assert.Contains("body 4 BallPre", first);

			using (var game = new GameSession(saveDir))
			{
				game.Do("wait 2");
				string second = game.Screen();
				Assert.DoesNotContain("panel CreditLoginPanel", second);
				// Line picks the user-name entry from the first screen, so the second start must
				// show the same user.
				Assert.Contains(Line(first, "m_TxtUserName"), second);
				// The dropped ball is back where it lay, a new one in hand.
				Assert.Contains(Line(first, "body 3 BallPre"), second);
				Assert.Contains("body 4 BallPre", second);
			}
		}

		[Fact]
		public void WechatLoginRegistersAWechatUser()
		{
			using (var game = NewPlayer(wechat: true))
			{
				string screen = game.Screen();
				Assert.Contains("text MainPanel/m_TxtUserName \"微信用户", screen);
				Assert.Contains("text MainPanel/m_TxtCoins \"金豆:1000\"", screen);
			}
		}
	}
}
