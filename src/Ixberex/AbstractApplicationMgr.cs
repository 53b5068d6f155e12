using SydaTia.Game;

namespace Ixberex
{
	/// <summary>
	/// The application manager: when it is created it sets up the libraries and the environment,
	/// loads the framework's const table and the common resources (CommonResModule) that it
	/// names, then starts the game.
	/// </summary>
	public class AbstractApplicationMgr<T> : TMonoSingleton<T> where T : AbstractApplicationMgr<T>
	{
		private void Awake()
		{
			InitThirdLibConfig();
			InitAppEnvironment();
			TDConstTable.metaData.Load();
			gameObject.AddComponent<CommonResModule>();
			StartGame();
		}

		protected virtual void InitThirdLibConfig()
		{
		}

		protected virtual void InitAppEnvironment()
		{
		}

		protected virtual void StartGame()
		{
		}
	}
}
