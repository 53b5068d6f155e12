using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	/// <summary>
	/// Short notices: each message is a "FloatMessage" object with a Text under UIRoot/FloatRoot,
	/// removed after 2 s of game time.
	/// </summary>
	public class FloatMessage : TSingleton<FloatMessage>
	{
		private const float SHOW_TIME = 2f;

		public void ShowMsg(string msg)
		{
			Log.i("FloatMessage: " + msg);
			GameObject go = new GameObject("FloatMessage");
			go.transform.SetParent(TMonoSingleton<UIMgr>.S.uiRoot.floatRoot);
			go.AddComponent<Text>().text = msg;
			TMonoSingleton<Timer>.S.Post2Scale(i => Object.Destroy(go), SHOW_TIME);
		}
	}
}
