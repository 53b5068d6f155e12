/*
 * Holds one parsed prize row, filled field by field by ReadRow using the column-to-slot array that
 * the prize table builds from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One jackpot prize row: the server mission that pays it and a title formatted with the
    /// pieces collected so far.
    /// </summary>
    public class TDCreditPrize
    {
        #region private attribute
        private EInt m_Id = 0;
        private string m_ServerId;
        /// <summary>
        /// No formatting happens in this class; title returns the text exactly as read.
        /// </summary>
        private string m_Title;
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
        public string title
        {
            get
            {
                return m_Title;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Loops until MoreFieldOnRow returns -1. Slot 0 reads an int and slots 1 and 2 read
        /// strings, so the file's column order may differ from the slot order.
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
                }
            }
        }

        /// <summary>
        /// Adding a column needs a key here with a new slot number and a matching case in ReadRow.
        /// The capacity 3 equals the entry count.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(3);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("ServerId", 1);
			_fieldIndex.Add("Title", 2);
            return _fieldIndex;
        }
        #endregion
    }
}
