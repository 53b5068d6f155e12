// Stand-in for the native clipboard plug-in: it keeps the copied text and logs it.
namespace Ixberex
{
	public static class UniClipboard
	{
		public static string text { get; private set; }

		public static void SetText(string value)
		{
			text = value;
			Log.i("Clipboard: {0}", value);
		}
	}
}
