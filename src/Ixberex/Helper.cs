using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Parsing of config strings. A number that does not parse gives 0; lists skip empty parts.
	/// </summary>
	public static class Helper
	{
		public static int String2Int(string s)
		{
			int v;
			int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public static long String2Int64(string s)
		{
			long v;
			long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
			return v;
		}

		public static int[] String2IntArray(string s, string sep)
		{
			return String2ListInt(s, sep).ToArray();
		}

		public static List<int> String2ListInt(string s, string sep)
		{
			return String2ListString(s, sep).ConvertAll(String2Int);
		}

		public static List<float> String2ListFloat(string s, string sep)
		{
			return String2ListString(s, sep).ConvertAll(ParseFloat);
		}

		public static List<string> String2ListString(string s, string sep)
		{
			if (string.IsNullOrEmpty(s))
			{
				return new List<string>();
			}
			return new List<string>(s.Split(new[] { sep }, StringSplitOptions.RemoveEmptyEntries));
		}

		/// <summary>
		/// "x,y,z" with sep ',' gives (x, y, z).
		/// </summary>
		public static Vector3 String2Vector3(string s, char sep)
		{
			string[] parts = s.Split(sep);
			return new Vector3(ParseFloat(parts[0]), ParseFloat(parts[1]), ParseFloat(parts[2]));
		}

		private static float ParseFloat(string s)
		{
			float v;
			float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
			return v;
		}
	}

	public static class RandomHelper
	{
		/// <summary>
		/// min inclusive, max exclusive.
		/// </summary>
		public static int Range(int min, int max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		public static float Range(float min, float max)
		{
			return UnityEngine.Random.Range(min, max);
		}

		/// <summary>
		/// One of items, picked by weight; the last one when the weights add up to 0, the default
		/// when there are none.
		/// </summary>
		public static T PickByWeight<T>(List<T> items, Func<T, int> weight)
		{
			int total = 0;
			items.ForEach(p => total += weight(p));
			int value = Range(0, total);
			foreach (T item in items)
			{
				if (value < weight(item))
				{
					return item;
				}
				value -= weight(item);
			}
			return items.Count > 0 ? items[items.Count - 1] : default(T);
		}
	}

	public static class DateFormatHelper
	{
		/// <summary>
		/// "hh:mm:ss" with showHour, else "mm:ss" (minutes may pass 59); below zero counts as 0.
		/// </summary>
		public static string FormatTime(int seconds, bool showHour)
		{
			seconds = Math.Max(seconds, 0);
			if (showHour)
			{
				return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
			}
			return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
		}
	}

	/// <summary>
	/// An id made on the first start and kept in PlayerPrefs.
	/// </summary>
	public static class DeviceID
	{
		private const string KEY = "device_id";

		public static string Get()
		{
			if (!PlayerPrefs.HasKey(KEY))
			{
				PlayerPrefs.SetString(KEY, Guid.NewGuid().ToString("N"));
			}
			return PlayerPrefs.GetString(KEY);
		}
	}
}
