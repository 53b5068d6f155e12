/*
 * Holds one row of a language data set, a string id and a string value, filled by ReadRow through
 * the two-entry header map from GetFieldHeadIndex.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    public class TDCreditLanguage
    {
        #region private attribute
        /// <summary>
        /// This id is a string read with ReadString, unlike the EInt ids of the other credit row
        /// classes here.
        /// </summary>
        private string m_Id;
        private string m_Value;
        #endregion

        #region Constructor and Reset
        public void Reset()
        {
        }
        #endregion

        #region public attribute

        public string id
        {
            get
            {
                return m_Id;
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
            while (true)
            {
                // Loops until MoreFieldOnRow gives -1. A column mapped to any number other than 0
                // or 1 fills neither field.
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadString();
					break;
                    case 1:
					m_Value = dataR.ReadString();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(2);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("Value", 1);
            return _fieldIndex;
        }
        #endregion
    }
}
