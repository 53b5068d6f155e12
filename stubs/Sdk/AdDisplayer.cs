// Stand-in for the ad SDK's ad builder: Show logs the ad and reports at once that it was shown
// and finished (rewarded, not clicked), so the reward behind it runs.
using System;

namespace Ixberex
{
	public class AdDisplayer
	{
		private string m_PlacementID;
		// (isShowSuccess, isRewardSuccess, isClickAd, rewardID)
		private Action<bool, bool, bool, string> m_OnAdShowResult;

		public static AdDisplayer Builder()
		{
			return new AdDisplayer();
		}

		public AdDisplayer SetPlacementID(string id)
		{
			m_PlacementID = id;
			return this;
		}

		/// <summary>
		/// Every ad is shown here, forced or not.
		/// </summary>
		public AdDisplayer SetForceShow(bool force)
		{
			return this;
		}

		public AdDisplayer SetOnAdShowResultCallback(Action<bool, bool, bool, string> cb)
		{
			m_OnAdShowResult = cb;
			return this;
		}

		public void Show(string tag)
		{
			Log.i("Ad: {0} [{1}] shown and finished", m_PlacementID, tag);
			if (m_OnAdShowResult != null)
			{
				m_OnAdShowResult(true, true, false, m_PlacementID);
			}
		}
	}
}
