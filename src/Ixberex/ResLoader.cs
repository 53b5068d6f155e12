using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Loads resources through Resources.Load and keeps them: Add queues a name, LoadSync loads the
	/// queue; LoadSync&lt;T&gt;(name) and FindSprite load one at once. A sprite of an atlas lies at
	/// "&lt;atlas&gt;/&lt;sprite&gt;".
	/// </summary>
	public class ResLoader
	{
		private readonly string m_Name;
		private readonly List<string> m_WaitLoad = new List<string>();
		private readonly Dictionary<string, Object> m_Res = new Dictionary<string, Object>();

		private ResLoader(string name)
		{
			m_Name = name;
		}

		public static ResLoader Allocate(string name)
		{
			return new ResLoader(name);
		}

		public void Add(string resName)
		{
			if (!m_Res.ContainsKey(resName) && !m_WaitLoad.Contains(resName))
			{
				m_WaitLoad.Add(resName);
			}
		}

		public void LoadSync()
		{
			m_WaitLoad.ForEach(resName => LoadSync<Object>(resName));
			m_WaitLoad.Clear();
		}

		public T LoadSync<T>(string resName) where T : Object
		{
			Object res;
			if (!m_Res.TryGetValue(resName, out res) || res == null)
			{
				res = Resources.Load<T>(resName);
				if (res == null)
				{
					Log.e(string.Format("ResLoader[{0}]: {1} not found", m_Name, resName));
				}
				m_Res[resName] = res;
			}
			return res as T;
		}

		public Sprite FindSprite(string atlasName, string spriteName)
		{
			return LoadSync<Sprite>(atlasName + "/" + spriteName);
		}
	}

	/// <summary>
	/// Keeps the resources that stay loaded for the whole run (CommonResModule fills it at start).
	/// </summary>
	public class ResHolder : TSingleton<ResHolder>
	{
		private readonly ResLoader m_Loader = ResLoader.Allocate("ResHolder");

		public ResLoader loader { get { return m_Loader; } }

		public void AddRes(string name)
		{
			m_Loader.Add(name);
		}
	}
}
