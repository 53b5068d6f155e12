using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Saved daily tasks: one recorder per row of the creditTask table, kept in a list for the
    /// save and in a map keyed by task id at run time.
    /// </summary>
    public class CreditDailyTaskData : DataDirtyHandler
    {
        public List<CreditDailyTaskRecorder> lstTasks = new List<CreditDailyTaskRecorder>();

        private Dictionary<int, CreditDailyTaskRecorder> m_DailyMap;

        public Dictionary<int, CreditDailyTaskRecorder> GetDailyMap()
        {
            if (m_DailyMap == null)
            {
                InitAll();
            }

            return m_DailyMap;
        }

        /// <summary>
        /// Binds each table row to its saved recorder, adding one for a row new to the save; the
        /// recorder objects are kept, so handlers registered on them stay valid.
        /// </summary>
        public void InitAll()
        {
            m_DailyMap = new Dictionary<int, CreditDailyTaskRecorder>();
            foreach (TDCreditTask conf in TDCreditTaskTable.dataList)
            {
                CreditDailyTaskRecorder recorder = lstTasks.Find(p => p.id == conf.id);
                if (recorder == null)
                {
                    recorder = new CreditDailyTaskRecorder();
                    lstTasks.Add(recorder);
                }

                recorder.SetDirtyRecorder(m_Recorder);
                recorder.BindConf(conf);
                m_DailyMap[conf.id] = recorder;
            }

            SetDataDirty();
        }

        /// <summary>
        /// A new day starts every task again from zero at its first tier.
        /// </summary>
        public void ResetTask()
        {
            foreach (CreditDailyTaskRecorder recorder in GetDailyMap().Values)
            {
                recorder.ResetData();
                recorder.ResetDailyTask();
                recorder.BindConf(recorder.GetConf());
            }

            SetDataDirty();
        }
    }
}
