using System;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Plain singleton: S creates the instance on first use.
	/// </summary>
	public class TSingleton<T> where T : class, new()
	{
		private static T s_Instance;

		public static T S
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new T();
				}
				return s_Instance;
			}
		}
	}

	/// <summary>
	/// Names the GameObject a TMonoSingleton lives on, as a path from a root object, e.g.
	/// "[App]/ApplicationMgr".
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class TMonoSingletonAttribute : Attribute
	{
		public string path { get; private set; }

		public TMonoSingletonAttribute(string path)
		{
			this.path = path;
		}
	}

	public static class MonoSingleton
	{
		public static bool isApplicationQuit { get; internal set; }
	}

	/// <summary>
	/// Component singleton: S finds the GameObject on the path of TMonoSingletonAttribute (by
	/// default a root object named like the type), creating what is missing, and adds T to it. The
	/// root object survives scene loads.
	/// </summary>
	public class TMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T s_Instance;

		public static T S
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = CreateInstance();
				}
				return s_Instance;
			}
		}

		private static T CreateInstance()
		{
			var attr = (TMonoSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TMonoSingletonAttribute));
			string[] names = (attr != null ? attr.path : typeof(T).Name).Split('/');

			GameObject go = GameObject.Find(names[0]);
			if (go == null)
			{
				go = new GameObject(names[0]);
				DontDestroyOnLoad(go);
			}

			for (int i = 1; i < names.Length; i++)
			{
				Transform child = go.transform.Find(names[i]);
				if (child == null)
				{
					child = new GameObject(names[i]).transform;
					child.SetParent(go.transform);
				}
				go = child.gameObject;
			}

			T com = go.GetComponent<T>();
			if (com == null)
			{
				com = go.AddComponent<T>();
			}
			return com;
		}

		protected virtual void OnApplicationQuit()
		{
			MonoSingleton.isApplicationQuit = true;
		}
	}
}
