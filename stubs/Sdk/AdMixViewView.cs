// Stand-in for the ad SDK's native (mix view) ad view: binding, showing and hiding are logged.
using TaurusXAdSdk.Api;
using UnityEngine;

namespace Ixberex
{
	public class AdMixViewView : MonoBehaviour
	{
		private string m_PlacementName;

		public void BindAdInterface(string placementName)
		{
			m_PlacementName = placementName;
		}

		public void ShowAd(int width, int height, AdPosition position)
		{
			Log.i("Ad: mix view {0} shown at {1} {2}", m_PlacementName, position, height);
		}

		public void HideAd()
		{
			Log.i("Ad: mix view {0} hidden", m_PlacementName);
		}
	}
}
