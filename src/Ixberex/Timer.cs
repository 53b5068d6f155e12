using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Calls back after a delay, repeat times (-1: until cancelled), on game time (Post2Scale) or
	/// real time (Post2Really). The callback gets the number of calls so far, from 1. Ids start at
	/// 1, so callers may keep 0 or -1 for no timer.
	/// </summary>
	public class Timer : TMonoSingleton<Timer>
	{
		private class TimerItem
		{
			public int id;
			public Action<int> callback;
			public float delay;
			public int repeat;
			public bool scaled;
			public float elapsed;
			public int count;
		}

		private readonly List<TimerItem> m_Items = new List<TimerItem>();
		private int m_LastId;

		public int Post2Scale(Action<int> callback, float delay, int repeat = 1)
		{
			return Post(callback, delay, repeat, true);
		}

		public int Post2Really(Action<int> callback, float delay, int repeat = 1)
		{
			return Post(callback, delay, repeat, false);
		}

		public void Cancel(int id)
		{
			m_Items.RemoveAll(item => item.id == id);
		}

		private int Post(Action<int> callback, float delay, int repeat, bool scaled)
		{
			var item = new TimerItem { id = ++m_LastId, callback = callback, delay = delay, repeat = repeat, scaled = scaled };
			m_Items.Add(item);
			return item.id;
		}

		private void Update()
		{
			foreach (TimerItem item in m_Items.ToArray())
			{
				// Cancelled by an earlier callback of this frame.
				if (!m_Items.Contains(item))
				{
					continue;
				}

				item.elapsed += item.scaled ? Time.deltaTime : Time.unscaledDeltaTime;
				if (item.elapsed < item.delay)
				{
					continue;
				}

				item.elapsed -= item.delay;
				item.count++;
				if (item.repeat > 0 && item.count >= item.repeat)
				{
					m_Items.Remove(item);
				}
				item.callback(item.count);
			}
		}
	}
}
