/*
 * Holds one parsed daily-task row. ReadRow stores every column as read, keeping Goal and Pt as raw
 * text. GetListGoal and GetListPt split that text into integers on their first call and cache the
 * result.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One daily task row: Goal and Pt are "|"-separated lists, one entry per reward tier, and
    /// Handler names the CreditTaskType that counts toward it.
    /// </summary>
    public class TDCreditTask
    {
        #region private attribute
        private EInt m_Id = 0;
        private string m_ServerId;
        private string m_Title;
        private string m_Handler;
        private string m_Goal;
        private string m_Pt;
        /// <summary>
        /// Both caches are built once and never cleared, so neither may be requested for the first
        /// time before ReadRow has run.
        /// </summary>
        private List<int> m_ListGoal;
        private List<int> m_ListPt;
        #endregion

        #region public attribute
        public int id => m_Id;
        public string serverId => m_ServerId;
        public string title => m_Title;
        public string handler => m_Handler;
        #endregion

        #region methods

        /// <summary>
        /// Splits on "|", so Goal "3|10|20" becomes [3, 10, 20]. Entry i is the goal of tier i and
        /// pairs with entry i of GetListPt.
        /// </summary>
        public List<int> GetListGoal()
        {
            if (m_ListGoal == null)
                m_ListGoal = Helper.String2ListInt(m_Goal, "|");
            return m_ListGoal;
        }

        public List<int> GetListPt()
        {
            if (m_ListPt == null)
                m_ListPt = Helper.String2ListInt(m_Pt, "|");
            return m_ListPt;
        }

        /// <summary>
        /// Slot 0 reads an int and slots 1 to 5 read strings. The loop stops when MoreFieldOnRow
        /// returns -1.
        /// </summary>
        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
                        m_Id = dataR.ReadInt();
                        break;
                    case 1:
                        m_ServerId = dataR.ReadString();
                        break;
                    case 2:
                        m_Title = dataR.ReadString();
                        break;
                    case 3:
                        m_Handler = dataR.ReadString();
                        break;
                    case 4:
                        m_Goal = dataR.ReadString();
                        break;
                    case 5:
                        m_Pt = dataR.ReadString();
                        break;
                }
            }
        }

        /// <summary>
        /// Each key must match a column header and each value a case in ReadRow. The capacity 6
        /// equals the entry count.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(6);
            _fieldIndex.Add("Id", 0);
            _fieldIndex.Add("ServerId", 1);
            _fieldIndex.Add("Title", 2);
            _fieldIndex.Add("Handler", 3);
            _fieldIndex.Add("Goal", 4);
            _fieldIndex.Add("Pt", 5);
            return _fieldIndex;
        }
        #endregion
    }
}
