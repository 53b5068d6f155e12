/*
 * Holds one parsed achievement row, filled by ReadRow from a DataStreamReader through the
 * column-to-slot array built from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One achievement row: a config id and the server mission id that counts toward it.
    /// </summary>
    public class TDCreditAchievement
    {
        #region private attribute
        private EInt m_Id = 0;
        private string m_ServerId;
        #endregion

        #region Constructor and Reset
        public void Reset()
        {
        }
        #endregion

        #region public attribute

        public int id
        {
            get
            {
                return m_Id;
            }
        }
        public string serverId
        {
            get
            {
                return m_ServerId;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Slots 0 and 1 fill Id and ServerId. A column whose slot has no case here is passed over,
        /// and the loop ends when MoreFieldOnRow returns -1.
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
                }
            }
        }

        /// <summary>
        /// The two keys must match the file's column headers, and their values must match the cases
        /// in ReadRow.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(2);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("ServerId", 1);
            return _fieldIndex;
        }
        #endregion
    }
}
