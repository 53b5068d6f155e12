namespace Ixberex
{
	/// <summary>
	/// Log lines through the Unity console; a message with arguments is a format string.
	/// </summary>
	public static class Log
	{
		public static void i(object msg)
		{
			UnityEngine.Debug.Log(msg);
		}

		public static void i(string fmt, params object[] args)
		{
			UnityEngine.Debug.Log(Format(fmt, args));
		}

		public static void w(object msg)
		{
			UnityEngine.Debug.LogWarning(msg);
		}

		public static void e(string fmt, params object[] args)
		{
			UnityEngine.Debug.LogError(Format(fmt, args));
		}

		private static string Format(string fmt, object[] args)
		{
			return args == null || args.Length == 0 ? fmt : string.Format(fmt, args);
		}
	}
}
