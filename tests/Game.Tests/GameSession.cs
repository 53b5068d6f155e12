using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Server;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The start program (stubs/Player) run as a child process against the reward-server stand-in,
	/// started once in this process on a free loopback port: the way the README's start command
	/// joins them. Each session has a save folder of its own unless it shares one on purpose.
	/// </summary>
	public sealed class GameSession : IDisposable
	{
		private static readonly Lazy<RewardServer> s_Server = new Lazy<RewardServer>(() => RewardServer.Start("http://127.0.0.1:0"));

		private readonly Process m_Process;
		private readonly BlockingCollection<string> m_Lines = new BlockingCollection<string>();

		public string SaveDir { get; }

		public static string ServerUrl => s_Server.Value.Url;

		public GameSession(string saveDir = null, string channel = "local")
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
			start.Environment["creditServerUrl"] = ServerUrl;
			start.Environment["remoteConfUrl"] = ServerUrl;
			start.Environment["sdkChannel"] = channel;
			start.Environment["TZ"] = "Asia/Shanghai";
			m_Process = Process.Start(start);
			m_Process.OutputDataReceived += (s, e) => { if (e.Data != null) m_Lines.Add(e.Data); };
			m_Process.ErrorDataReceived += (s, e) => { };
			m_Process.BeginOutputReadLine();
			m_Process.BeginErrorReadLine();
			Read();
		}

		/// <summary>
		/// A first start as a new player: agrees to the privacy terms and logs in as a guest.
		/// </summary>
		public static GameSession NewPlayer(string channel = "local")
		{
			var game = new GameSession(channel: channel);
			game.Do("click CreditPrivacyPanel/m_BtnAgree");
			game.Do("toggle CreditLoginPanel/m_ToggleAgree on");
			game.Do("click CreditLoginPanel/m_BtnTouristLogin");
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
	}
}
