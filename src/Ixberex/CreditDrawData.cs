using System.Collections.Generic;
using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// Today's egg draws and egg breaks left, and the draw rules already drawn today.
    /// </summary>
    public class CreditDrawData : DataDirtyHandler
    {
        /// <summary>
        /// Egg breaks granted each day.
        /// </summary>
        public const int DAILY_BREAK_LIMIT = 3;

        public int dailyCount;
        public int dailyBreakCount;
        public List<int> lstDrawnIds = new List<int>();

        public void ResetDaily()
        {
            dailyCount = TDCreditConstTable.GetKeyInt("DAILY_DRAW_LIMIT");
            dailyBreakCount = DAILY_BREAK_LIMIT;
            lstDrawnIds.Clear();
            SetDataDirty();
        }
    }
}
