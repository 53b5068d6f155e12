namespace SydaTia.Game
{
	/// <summary>
	/// The game's log calls; they go through Ixberex.Log.
	/// </summary>
	public static class Log
	{
		public static void i(string fmt, params object[] args)
		{
			Ixberex.Log.i(fmt, args);
		}

		public static void w(object msg)
		{
			Ixberex.Log.w(msg);
		}

		public static void e(string fmt, params object[] args)
		{
			Ixberex.Log.e(fmt, args);
		}
	}
}
