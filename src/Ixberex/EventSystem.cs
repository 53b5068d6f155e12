using System;
using System.Collections.Generic;

namespace Ixberex
{
	public delegate void OnEvent(int key, params object[] param);

	/// <summary>
	/// Events keyed by enum values (as ints). A handler unregistered while an event is being sent
	/// is not called any more; one registered meanwhile waits for the next send.
	/// </summary>
	public class EventSystem : TSingleton<EventSystem>
	{
		private readonly Dictionary<int, List<OnEvent>> m_Handlers = new Dictionary<int, List<OnEvent>>();

		public void Register<T>(T key, OnEvent fun)
		{
			int id = Convert.ToInt32(key);
			List<OnEvent> list;
			if (!m_Handlers.TryGetValue(id, out list))
			{
				list = new List<OnEvent>();
				m_Handlers.Add(id, list);
			}
			list.Add(fun);
		}

		public void UnRegister<T>(T key, OnEvent fun)
		{
			List<OnEvent> list;
			if (m_Handlers.TryGetValue(Convert.ToInt32(key), out list))
			{
				list.Remove(fun);
			}
		}

		public void Send<T>(T key, params object[] param)
		{
			int id = Convert.ToInt32(key);
			List<OnEvent> list;
			if (!m_Handlers.TryGetValue(id, out list))
			{
				return;
			}

			foreach (OnEvent fun in list.ToArray())
			{
				if (list.Contains(fun))
				{
					fun(id, param);
				}
			}
		}
	}
}
