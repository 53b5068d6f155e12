// Stand-in for the SDK bundle's start-up: there are no SDKs to start, so Init is logged.
namespace Ixberex
{
	public class SDKMgr : TSingleton<SDKMgr>
	{
		public void Init()
		{
			Log.i("SDK: init");
		}
	}
}
