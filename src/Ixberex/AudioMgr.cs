namespace Ixberex
{
	/// <summary>
	/// Sound and music switches. This build has no audio output: a sound that is switched on is
	/// logged by name.
	/// </summary>
	public class AudioMgr : TMonoSingleton<AudioMgr>
	{
		public bool isSoundEnable { get; set; } = true;

		public bool isMusicEnable { get; set; } = true;

		public void PlaySound(string name)
		{
			if (isSoundEnable)
			{
				Log.i("PlaySound: " + name);
			}
		}
	}
}
