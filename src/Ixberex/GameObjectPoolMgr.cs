using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Copies of one prefab, named like the pool: Allocate hands out an active copy, Recycle keeps
	/// it inactive under the pool root, up to maxCount kept (-1: no limit), and destroys the rest.
	/// </summary>
	public class GameObjectPool
	{
		private readonly string m_Name;
		private readonly GameObject m_Prefab;
		private readonly int m_MaxCount;
		private readonly Transform m_Root;
		private readonly Stack<GameObject> m_Free = new Stack<GameObject>();

		public GameObjectPool(string name, GameObject prefab, int maxCount, int initCount, Transform root)
		{
			m_Name = name;
			m_Prefab = prefab;
			m_MaxCount = maxCount;
			m_Root = root;
			for (int i = 0; i < initCount; i++)
			{
				Recycle(Create());
			}
		}

		private GameObject Create()
		{
			GameObject go = Object.Instantiate(m_Prefab, m_Root);
			go.name = m_Name;
			return go;
		}

		public GameObject Allocate()
		{
			GameObject go = m_Free.Count > 0 ? m_Free.Pop() : Create();
			go.SetActive(true);
			return go;
		}

		public void Recycle(GameObject go)
		{
			if (m_MaxCount >= 0 && m_Free.Count >= m_MaxCount)
			{
				Object.Destroy(go);
				return;
			}
			go.SetActive(false);
			go.transform.SetParent(m_Root);
			m_Free.Push(go);
		}
	}

	/// <summary>
	/// Pools of scene objects (e.g. WorldUIPanel's pop coin), by pool name.
	/// </summary>
	public class GameObjectPoolMgr : TMonoSingleton<GameObjectPoolMgr>
	{
		private readonly Dictionary<string, GameObjectPool> m_Pools = new Dictionary<string, GameObjectPool>();

		public void AddPool(string poolName, GameObject prefab, int maxCount, int initCount)
		{
			if (!m_Pools.ContainsKey(poolName))
			{
				m_Pools[poolName] = new GameObjectPool(poolName, prefab, maxCount, initCount, transform);
			}
		}

		public GameObject Allocate(string poolName)
		{
			return m_Pools[poolName].Allocate();
		}

		public void Recycle(GameObject go)
		{
			m_Pools[go.name].Recycle(go);
		}
	}

	/// <summary>
	/// Pools of prefabs loaded through a ResLoader (the balls), by prefab name.
	/// </summary>
	public class AutumnPoolMgr : TMonoSingleton<AutumnPoolMgr>
	{
		private ResLoader m_Loader;
		private readonly Dictionary<string, GameObjectPool> m_Pools = new Dictionary<string, GameObjectPool>();

		public void Init(ResLoader loader)
		{
			m_Loader = loader;
		}

		public void CreatePool(string prefabName, int initCount, int maxCount)
		{
			if (!m_Pools.ContainsKey(prefabName))
			{
				m_Pools[prefabName] = new GameObjectPool(prefabName, m_Loader.LoadSync<GameObject>(prefabName), maxCount, initCount, transform);
			}
		}

		public GameObject Allocate(string prefabName)
		{
			return m_Pools[prefabName].Allocate();
		}

		public void Recycle(GameObject go)
		{
			m_Pools[go.name].Recycle(go);
		}
	}
}
