/*
 * Sends its own GameObject back to GameObjectPoolMgr after m_DelayTime, measured on the
 * scaled-time Timer. The countdown starts each time the object is enabled, restarts whenever
 * delayTime is set, and is cancelled on disable. m_Timer holds the pending timer id, or -1 when no
 * timer is pending.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class AutoRecycleGameObject : MonoBehaviour
    {
        [SerializeField] private float m_DelayTime = 1f;

        public float delayTime
        {
            get { return m_DelayTime; }
            set
            {
                // Setting the delay restarts the countdown, so the new delay is measured from now.
                m_DelayTime = value;
                StartTimer();
            }
        }

        private int m_Timer = -1;
        void OnEnable()
        {
            StartTimer();
        }

        private void StartTimer()
        {
            // Any pending timer is cancelled before a new one is posted, so at most one timer is
            // pending at a time.
            if (m_Timer > 0)
            {
                CancelTimer();
            }
            m_Timer = TMonoSingleton<Timer>.S.Post2Scale(OnTimerTick, m_DelayTime);
        }

        
        private void OnTimerTick(int tick)
        {
            // The id is cleared before the recycle, so the OnDisable that may follow finds nothing
            // to cancel.
            CancelTimer();
            TMonoSingleton<GameObjectPoolMgr>.S.Recycle(gameObject);
        }

        void OnDisable()
        {
            CancelTimer();
        }

        void CancelTimer()
        {
            // Once the application is quitting, the Timer singleton is left alone.
            if (MonoSingleton.isApplicationQuit)
            {
                return;
            }
            if (m_Timer > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_Timer);
                m_Timer = -1;
            }
        }
    }
}
