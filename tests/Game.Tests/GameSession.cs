using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Proyecto26;
using Server;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start program (stubs/Player) run as a child process against the reward-server stand-in,
	/// started once in this process on a free loopback port: the way the README's start command
	/// joins them. Each session has a save folder of its own unless it shares one on purpose, and
	/// talks to that server unless it is given another (see StartServer).
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		private static readonly Lazy<RewardServer> s_Server = new Lazy<RewardServer>(() => RewardServer.Start("http://127.0.0.1:0"));

		private readonly Process m_Process;
		private readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();
		private readonly ConcurrentQueue<string> m_Log = new ConcurrentQueue<string>();

		public string SaveDir { get; }

		public static string ServerUrl => s_Server.Value.Url;

		/// <summary>
		/// The game's log (its standard error) so far.
		/// </summary>
		public string Log => string.Join("\n", m_Log);

		/// <summary>
		/// locale: the device's language and number format (LC_ALL), e.g. de_DE.UTF-8.
		/// </summary>
		public GameSession(string saveDir = null, string channel = "local", string serverUrl = null, string locale = null)
		{
			SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			var start = new ProcessStartInfo("dotnet", "exec \"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\"")
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				StandardOutputEncoding = Encoding.UTF8,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			start.Environment["persistentDataPath"] = SaveDir;
			start.Environment["creditServerUrl"] = serverUrl ?? ServerUrl;
			start.Environment["remoteConfUrl"] = serverUrl ?? ServerUrl;
			start.Environment["sdkChannel"] = channel;
			start.Environment["TZ"] = "Asia/Shanghai";
			if (locale != null)
			{
				start.Environment["LC_ALL"] = locale;
			}
			m_Process = Process.Start(start);
			m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) m_Lines.Add(e.Data); };
			m_Process.ErrorDataReceived += (s, e) => { if (e.Data != null) m_Log.Enqueue(e.Data); };
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
			Read();
		}

		/// <summary>
		/// A first start as a new player: agrees to the privacy terms and logs in as a guest, or
		/// with WeChat.
		/// </summary>
		public static GameSession NewPlayer(string channel = "local", bool wechat = false, string serverUrl = null)
		{
			var game = new GameSession(channel: channel, serverUrl: serverUrl);
			game.Do("click CreditPrivacyPanel/m_BtnAgree");
			game.Do("toggle CreditLoginPanel/m_ToggleAgree on");
			game.Do("click CreditLoginPanel/" + (wechat ? "m_BtnLogin" : "m_BtnTouristLogin"));
			game.Do("wait 3");
			return game;
		}

		/// <summary>
		/// Runs one command and returns what it printed; fails the test if the program refused it.
		/// </summary>
		public string Do(string command)
		{
			string output = Send(command);
			Assert.DoesNotContain("> error", output);
			return output;
		}

		/// <summary>
		/// Runs one command and returns what it printed, its closing "> ok" or "> error" line included.
		/// </summary>
		public string Send(string command)
		{
			m_Process.StandardInput.WriteLine(command);
			m_Process.StandardInput.Flush();
			return Read();
		}

		public string Screen() => Do("screen");

		private string Read()
		{
			var output = new StringBuilder();
			while (true)
			{
				if (!m_Lines.TryTake(out string line, TimeSpan.FromSeconds(60)))
				{
					throw new TimeoutException("no answer from the start program:\n" + output);
				}
				output.AppendLine(line);
				if (line.StartsWith("> "))
				{
					return output.ToString();
				}
			}
		}

		public void Dispose()
		{
			try
			{
				m_Process.StandardInput.WriteLine("quit");
				m_Process.StandardInput.Flush();
				if (!m_Process.WaitForExit(10000))
				{
					m_Process.Kill();
				}
			}
			catch (InvalidOperationException)
			{
			}
			m_Process.Dispose();
		}

		#region helpers shared by the tests
		/// <summary>
		/// Points earned in play: the offline reward for that many seconds away, doubled by its ad.
		/// </summary>
		public void EarnOffline(int seconds)
		{
			Do("open UIID.OfflinePanel " + seconds);
			Do("click OfflinePanel/m_BtnConfirm");
			Do("wait 1");
		}

		/// <summary>
		/// The save folder of a new guest player, for edits before the next start.
		/// </summary>
		public static string NewSave(string serverUrl = null)
		{
			using (var game = NewPlayer(serverUrl: serverUrl))
			{
				return game.SaveDir;
			}
		}

		/// <summary>
		/// Changes the JSON save file &lt;file&gt;.json in the save folder.
		/// </summary>
		public static void Edit(string save, string file, Action<JsonNode> edit)
		{
			string path = Path.Combine(save, file + ".json");
			JsonNode node = JsonNode.Parse(File.ReadAllText(path));
			edit(node);
			File.WriteAllText(path, node.ToJsonString());
		}

		/// <summary>
		/// A new player started again on a save whose board holds balls of these levels in a row
		/// below the drop line (y -100), with that progress and a best score of 100.
		/// </summary>
		public static GameSession WithBoard(int progress, params int[] levels)
		{
			string save = NewSave();
			string balls = string.Join(",", levels.Select((level, i) =>
				$"{{\"level\":{level},\"posVec\":\"{10 + 20 * i},-100,0\",\"rotVec\":\"0,0,0\"}}"));
			File.WriteAllText(Path.Combine(save, "GameData.json"),
				$"{{\"gamingData\":{{\"chapter\":1,\"score\":100,\"bestScore\":100,\"progressScore\":{progress}}},\"lstBall\":[{balls}]}}");
			var game = new GameSession(save);
			game.Do("wait 3");
			game.Do("click DailyRewardsPanel/m_BtnClose");
			return game;
		}

		/// <summary>
		/// Another reward server in this process, on a free port, whose remote config is the
		/// shipped one with this change. Dispose it after the sessions that use its Url.
		/// </summary>
		public static RewardServer StartServer(Action<JsonNode> change)
		{
			string path = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N") + ".json");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			JsonNode config = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "remoteconfig.json")));
			change(config);
			File.WriteAllText(path, config.ToJsonString());
			return RewardServer.Start("http://127.0.0.1:0", path);
		}

		/// <summary>
		/// The first line of the screen that shows this path (or names this body), trimmed; null if none.
		/// </summary>
		public static string Line(string screen, string path)
		{
			return screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Contains(path + " "));
		}

		/// <summary>
		/// The points on the main screen.
		/// </summary>
		public static int Coins(string screen)
		{
			return int.Parse(Regex.Match(screen, "m_TxtCoins \"金豆:(\\d+)\"").Groups[1].Value);
		}

		public struct Ball
		{
			public string Handle;
			public int Level;
			public float X, Y;
		}

		private static readonly Regex s_Ball = new Regex(@"body (\d+) BallPre tag=\S+ skin=ball_(\d+) at \(([-\d.]+), ([-\d.]+),");

		/// <summary>
		/// The normal balls on the screen, in the scene's order: the board, then the ball in hand.
		/// </summary>
		public static List<Ball> Balls(string screen)
		{
			return s_Ball.Matches(screen).Select(m => new Ball
			{
				Handle = m.Groups[1].Value,
				Level = int.Parse(m.Groups[2].Value),
				X = float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture),
				Y = float.Parse(m.Groups[4].Value, CultureInfo.InvariantCulture),
			}).ToList();
		}
		#endregion
	}

	/// <summary>
	/// Tests that run the project's classes in this process, on the Unity stand-in's one scene and
	/// the singletons: one at a time, never beside each other.
	/// </summary>
	[CollectionDefinition("InProcess", DisableParallelization = true)]
	public class InProcess
	{
		/// <summary>
		/// Points this process's save folder at a new one and the game at the stand-in server.
		/// </summary>
		public static string NewSave(string channel = "local")
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("persistentDataPath", dir);
			Environment.SetEnvironmentVariable("creditServerUrl", GameSession.ServerUrl);
			Environment.SetEnvironmentVariable("remoteConfUrl", GameSession.ServerUrl);
			Environment.SetEnvironmentVariable("sdkChannel", channel);
			return dir;
		}

		/// <summary>
		/// Runs frames for that much game time, each after the web requests on the wire have answered.
		/// </summary>
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
			{
				while (RestClient.InFlight > 0)
				{
					System.Threading.Thread.Sleep(1);
				}
				Engine.Frame();
			}
		}
	}
}
