// Stand-in for the system share sheet: the shared text and link are logged.
namespace Ixberex
{
	public class SocialMgr : TSingleton<SocialMgr>
	{
		public void ShareTextWithURL(string title, string text, string url)
		{
			Log.i("Share: {0} {1} {2}", title, text, url);
		}
	}
}
