/*
 * Holds one parsed sign-in row. ReadRow fills the fields through the column-to-slot array that the
 * sign table builds from GetFieldHeadIndex, and the expression-bodied getters expose them.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One day of the seven-day sign-in: Id is the day (1 to 7), ServerID its sign mission.
    /// </summary>
    public class TDCreditSign
    {
        #region private attribute
        private EInt m_Id = 0;
        private EInt m_CoinsCount = 0;
        private string m_ServerID;
        #endregion

        #region public attribute
        public int id => m_Id;
        public int coinsCount => m_CoinsCount;
        public string serverID => m_ServerID;
        #endregion

        #region methods
        /// <summary>
        /// Reads until MoreFieldOnRow returns -1. A column missing from the file leaves its field
        /// at 0 or null.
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
                        m_CoinsCount = dataR.ReadInt();
                        break;
                    case 2:
                        m_ServerID = dataR.ReadString();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(3);
            _fieldIndex.Add("Id", 0);
            _fieldIndex.Add("CoinsCount", 1);
            // This header is spelled "ServerID" with a capital D, unlike the "ServerId" of the
            // other credit tables, and the file's column must use this spelling.
            _fieldIndex.Add("ServerID", 2);
            return _fieldIndex;
        }
        #endregion
    }
}
