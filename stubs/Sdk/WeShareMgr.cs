// Stand-in for the WeChat SDK's sign-in: Login answers at once with a made-up authorisation code
// of this device, so one device always signs in as the same WeChat user.
namespace Ixberex
{
	public class WeShareMgr : TSingleton<WeShareMgr>
	{
		public void Login(LoginType type)
		{
			TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditUserWechatLogined, "wx_" + DeviceID.Get());
		}
	}
}
