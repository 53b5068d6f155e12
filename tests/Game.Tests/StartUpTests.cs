using Xunit;

namespace Game.Tests
{
	public class StartUpTests
	{
		[Fact]
		public void FirstStartLogsInAndSecondStartComesBackToTheSameUser()
		{
			string saveDir;
			string first;
			using (var game = GameSession.NewPlayer())
			{
				saveDir = game.SaveDir;
				first = game.Screen();
			}
			Assert.Contains("panel MainPanel", first);
			Assert.Contains("text MainPanel/m_TxtCoins \"金豆:1000\"", first);
			Assert.Contains("body 3 BallPre", first);

			using (var game = new GameSession(saveDir))
			{
				game.Do("wait 2");
				string second = game.Screen();
				Assert.DoesNotContain("panel CreditLoginPanel", second);
				Assert.Contains(Line(first, "m_TxtUserName"), second);
			}
		}

		private static string Line(string screen, string name)
		{
			foreach (string line in screen.Split('\n'))
			{
				if (line.Contains(name))
				{
					return line.Trim();
				}
			}
			return name;
		}
	}
}
