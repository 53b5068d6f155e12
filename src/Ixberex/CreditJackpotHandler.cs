using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Counts a jackpot task's trigger events, and runs the wait between two claims of a
    /// ContinueTime task: LimitValue seconds, during which m_CanContinue is false.
    /// </summary>
    public class CreditJackpotHandler
    {
        public bool m_CanContinue = true;

        private CreditJPTaskData m_Data;
        private int m_RemainTime;
        private int m_TimerId = -1;

        public void RegisterHandler(CreditJPTaskData data)
        {
            m_Data = data;
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
        }

        /// <summary>
        /// args[0] is the task type, args[1] an optional count (default 1).
        /// </summary>
        private void OnEventTrigger(int key, params object[] args)
        {
            if (args != null && args.Length > 0 && args[0].ToString() == m_Data.GetTaskType().ToString())
            {
                int num = 1;
                if (args.Length > 1)
                {
                    num = int.Parse(args[1].ToString());
                }

                m_Data.AddCurrent(num);
            }
        }

        public void DoRunTime()
        {
            if (m_TimerId > 0)
            {
                TMonoSingleton<Timer>.S.Cancel(m_TimerId);
            }

            m_RemainTime = m_Data.MConf.limitValue;
            m_CanContinue = m_RemainTime <= 0;
            if (m_CanContinue)
            {
                return;
            }

            m_TimerId = TMonoSingleton<Timer>.S.Post2Really(count =>
            {
                m_RemainTime--;
                if (m_RemainTime <= 0)
                {
                    m_CanContinue = true;
                    m_TimerId = -1;
                }
            }, 1f, m_RemainTime);
        }

        public string GetRemainTimeStr()
        {
            return DateFormatHelper.FormatTime(m_RemainTime, false);
        }
    }
}
