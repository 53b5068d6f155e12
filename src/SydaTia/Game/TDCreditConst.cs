/*
 * Holds one row of the "creditConst" data, an integer id with a string key and a string value,
 * filled column by column by ReadRow using the header map from GetFieldHeadIndex.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class TDCreditConst
    {
        #region private attribute
        private EInt m_Id = 0;
        private string m_Key;
        private string m_Value;
        #endregion

        #region Constructor and Reset
        /// <summary>
        /// Has no body, so the table's call after storing a row leaves every field as it was read.
        /// </summary>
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
        public string key
        {
            get
            {
                return m_Key;
            }
        }
        public string value
        {
            get
            {
                return m_Value;
            }
        }
        
        #endregion

        #region methods

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            // Reads until MoreFieldOnRow returns -1. Each returned position is translated through
            // filedIndex, and a number with no case leaves every field unchanged.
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
					m_Key = dataR.ReadString();
					break;
                    case 2:
					m_Value = dataR.ReadString();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The numbers here must match the switch cases in ReadRow: the header "Key" maps to 1,
            // which ReadRow reads into m_Key.
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(3);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("Key", 1);
			_fieldIndex.Add("Value", 2);
            return _fieldIndex;
        }
        #endregion
    }
}
