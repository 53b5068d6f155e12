// Stand-in for the analytics SDK: each event is logged.
namespace Ixberex
{
	public class DataAnalysisMgr : TMonoSingleton<DataAnalysisMgr>
	{
		public void CustomEvent(string eventId, string label = null)
		{
			Log.i("Analytics: {0} {1}", eventId, label);
		}

		public void SatoriEvt_CheckIn(string day)
		{
			CustomEvent("CheckIn", day);
		}

		public void SatoriEvt_FirstGetCoin()
		{
			CustomEvent("FirstGetCoin");
		}

		public void SatoriEvt_GetCoin()
		{
			CustomEvent("GetCoin");
		}

		public void SatoriEvt_UserLogin(string userId, string source, string a, string b)
		{
			CustomEvent("UserLogin", string.Join(",", userId, source, a, b));
		}
	}
}
