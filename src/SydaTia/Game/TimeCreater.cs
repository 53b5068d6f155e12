/*
 * Countdown that calls the overridable Create each time a jittered period elapses and then
 * restarts. Tick must be fed the elapsed time.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class TimeCreater{
		private float m_BaseTime;
		private float m_CalcTimer;
		private bool isInit = false;

		public TimeCreater(float time)
		{
			Init(time);
		}

		public void Init(float time)
		{
			m_BaseTime = time;
			Reset();
			isInit = true;
		}

		public void Tick(float dt)
		{
			if (!isInit){
				return;
			}
			if (m_CalcTimer > 0)
			{
				m_CalcTimer -= dt;
				if (m_CalcTimer <= 0)
				{
					Reset();
					Create();
				}
			}
		}

		public void Reset()
		{
			// A base of 10 gives 9.5 to 10.5. A base of zero gives zero, and then Tick does
			// nothing.
			m_CalcTimer = m_BaseTime + RandomHelper.Range(-m_BaseTime * 0.05f, m_BaseTime * 0.05f);
		}

		/// <summary>
		/// Only the base changes; the new value applies at the next Reset.
		/// </summary>
		public void ResetCreateTime(float time){
			m_BaseTime = time;
		}

		public void CreateSoon()
		{
			m_CalcTimer = 0.1f;
		}

		public virtual void Create(){}
	}
}
