using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Achievement progress: how often the server recorded each achievement's mission.
    /// </summary>
    public class CreditAchieveData : DataDirtyHandler
    {
        /// <summary>
        /// Completions keyed by the achievement's serverId.
        /// </summary>
        public Dictionary<string, int> completeCounts;

        /// <summary>
        /// Adds a zero count for every achievement row the save does not hold yet.
        /// </summary>
        public void InitAll()
        {
            if (completeCounts == null)
            {
                completeCounts = new Dictionary<string, int>();
            }

            TDCreditAchievementTable.dataList.ForEach(p =>
            {
                if (!completeCounts.ContainsKey(p.serverId))
                {
                    completeCounts.Add(p.serverId, 0);
                }
            });

            SetDataDirty();
        }

        /// <summary>
        /// Recounts from the server's mission records; records of other missions are skipped.
        /// </summary>
        public void UpdateNetData(List<CreditHttpPortData.Mission_Query.Record> records)
        {
            InitAll();
            new List<string>(completeCounts.Keys).ForEach(k => completeCounts[k] = 0);
            records.ForEach(r =>
            {
                TDCreditAchievement conf = TDCreditAchievementTable.GetAchievementConf(r.mission_id);
                if (conf != null)
                {
                    completeCounts[conf.serverId]++;
                }
            });

            SetDataDirty();
        }
    }
}
