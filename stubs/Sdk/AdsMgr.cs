// Stand-in for the ad SDK's manager (splash ads and ad readiness): there is no ad network here,
// so every ad is ready and the splash ad is only logged.
namespace Ixberex
{
	public class AdsMgr : TSingleton<AdsMgr>
	{
		public void ShowSpalshAD(string tag)
		{
			Log.i("Ad: splash [{0}]", tag);
		}

		public bool IsAdReady(string placementId)
		{
			return true;
		}
	}
}
