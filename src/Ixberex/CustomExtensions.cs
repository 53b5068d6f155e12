using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public static class CustomExtensions
	{
		#region settings
		private static Dictionary<string, string> s_Settings;

		/// <summary>
		/// A key of Resources/settings ("key = value" lines, "#" comments); an environment variable
		/// of the same name overrides it.
		/// </summary>
		public static string GetSetting(string key)
		{
			string env = Environment.GetEnvironmentVariable(key);
			if (env != null)
			{
				return env;
			}

			if (s_Settings == null)
			{
				s_Settings = new Dictionary<string, string>();
				var asset = Resources.Load<TextAsset>("settings");
				string[] lines = asset != null ? asset.text.Split('\n') : new string[0];
				foreach (string line in lines)
				{
					string text = line.Trim();
					int eq = text.IndexOf('=');
					if (text.StartsWith("#") || eq <= 0)
					{
						continue;
					}
					s_Settings[text.Substring(0, eq).Trim()] = text.Substring(eq + 1).Trim();
				}
			}

			string value;
			return s_Settings.TryGetValue(key, out value) ? value : null;
		}

		public static string GetSDKChannel()
		{
			return GetSetting("sdkChannel");
		}
		#endregion

		#region time
		/// <summary>
		/// Days since the last check of this key (the first check counts as 1). A positive answer
		/// records today, so a second check on the same day gives 0.
		/// </summary>
		public static int CheckIsNewDay(string key)
		{
			int days = 1;
			DateTime last;
			if (PlayerPrefs.HasKey(key) && DateTime.TryParse(PlayerPrefs.GetString(key), out last))
			{
				days = (DateTime.Today - last.Date).Days;
			}
			if (days > 0)
			{
				PlayerPrefs.SetString(key, DateTime.Today.ToString("yyyy-MM-dd"));
			}
			return days;
		}

		/// <summary>
		/// Now, in Unix milliseconds.
		/// </summary>
		public static string GetTimeStamp()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString();
		}

		/// <summary>
		/// A local time, in Unix seconds.
		/// </summary>
		public static string GetTimeStamp(DateTime time)
		{
			return new DateTimeOffset(time).ToUnixTimeSeconds().ToString();
		}

		/// <summary>
		/// Now, in Unix seconds (the unit of the server time).
		/// </summary>
		public static string GetTimeStampUniSec()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		}

		/// <summary>
		/// Unix milliseconds to a UTC time.
		/// </summary>
		public static DateTime GetTimeFromTimestamp(this string timestamp)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds(long.Parse(timestamp)).UtcDateTime;
		}

		public static void CallWithDelay(this MonoBehaviour mb, Action action, float delay)
		{
			mb.StartCoroutine(DelayCall(action, delay));
		}

		private static IEnumerator DelayCall(Action action, float delay)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
		#endregion

		public static T GetStringEnum<T>(this string s)
		{
			return (T)Enum.Parse(typeof(T), s);
		}

		#region components
		public static T AddMissingComponent<T>(this GameObject go) where T : Component
		{
			T com = go.GetComponent<T>();
			if (com == null)
			{
				com = go.AddComponent<T>();
			}
			return com;
		}

		public static RectTransform rectTransform(this Component c)
		{
			return c.GetComponent<RectTransform>();
		}

		public static void ResetTrans(this Transform t)
		{
			t.localPosition = Vector3.zero;
			t.localEulerAngles = Vector3.zero;
			t.localScale = Vector3.one;
		}

		public static void ResetTrs(this GameObject go)
		{
			go.transform.ResetTrans();
		}

		public static void SetLocalX(this Transform t, float x)
		{
			Vector3 pos = t.localPosition;
			pos.x = x;
			t.localPosition = pos;
		}

		public static void SetLocalY(this Transform t, float y)
		{
			Vector3 pos = t.localPosition;
			pos.y = y;
			t.localPosition = pos;
		}

		private const int ELLIPSIS_LENGTH = 10;

		/// <summary>
		/// A value longer than 10 characters is cut to 9 and ends with "…" (no text layout is
		/// measured).
		/// </summary>
		public static void SetTextWithEllipsis(this Text text, string value)
		{
			text.text = value.Length > ELLIPSIS_LENGTH ? value.Substring(0, ELLIPSIS_LENGTH - 1) + "…" : value;
		}
		#endregion

		#region device
		/// <summary>
		/// Shows a rewarded ad on placementId, or on fallbackPlacementId when the first is not
		/// ready; callback(clicked) runs once the ad was shown and its reward earned.
		/// </summary>
		public static void PlayAd(string tag, Action<bool> callback, string placementId = null, string fallbackPlacementId = null)
		{
			string placement = fallbackPlacementId == null || IsAdReady(placementId) ? placementId : fallbackPlacementId;
			AdDisplayer.Builder()
				.SetPlacementID(placement)
				.SetOnAdShowResultCallback((isShowSuccess, isRewardSuccess, isClickAd, rewardID) =>
				{
					if (isShowSuccess && isRewardSuccess && callback != null)
					{
						callback(isClickAd);
					}
				})
				.Show(tag);
		}

		public static bool IsAdReady(string placementId)
		{
			return AdsMgr.S.IsAdReady(placementId);
		}

		/// <summary>
		/// Vibrates unless the player switched it off (PlayerPrefs "BuzzState" 0, as SettingPanel
		/// writes it).
		/// </summary>
		public static void DoBuzz()
		{
			if (!PlayerPrefs.HasKey("BuzzState") || PlayerPrefs.GetInt("BuzzState") == 1)
			{
				Log.i("Buzz");
			}
		}
		#endregion
	}
}
