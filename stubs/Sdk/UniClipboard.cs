// Stand-in for the native clipboard plug-in: there is no system clipboard here, so the copied text is logged.
namespace Ixberex
{
	public static class UniClipboard
	{
		public static void SetText(string value)
		{
			Log.i("Clipboard: {0}", value);
		}
	}
}
