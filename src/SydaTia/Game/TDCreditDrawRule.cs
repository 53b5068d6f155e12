/*
 * Holds one row of the "creditDrawRule" data: an integer id, text fields for tips, type and icon,
 * and integer amount, weight and limitCount. ReadRow fills the fields from a DataStreamReader,
 * using the header-to-number map built by GetFieldHeadIndex to decide which field each column goes
 * to.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class TDCreditDrawRule
    {
        #region private attribute
        /// <summary>
        /// Fields whose column is absent from a row keep these defaults: zero for the EInt fields
        /// and null for the strings.
        /// </summary>
        private EInt m_Id = 0;
        private string m_Tips;
        private string m_Type;
        private string m_DesIcon;
        private EInt m_Amount = 0;
        private EInt m_Weight = 0;
        private EInt m_LimitCount = 0;
        #endregion

        #region Constructor and Reset
        /// <summary>
        /// Empty, so the table's call after storing a row changes nothing.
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
        public string tips
        {
            get
            {
                return m_Tips;
            }
        }
        public string type
        {
            get
            {
                return m_Type;
            }
        }
        public string desIcon
        {
            get
            {
                return m_DesIcon;
            }
        }
        public int amount
        {
            get
            {
                return m_Amount;
            }
        }
        public int weight
        {
            get
            {
                return m_Weight;
            }
        }
        public int limitCount
        {
            get
            {
                return m_LimitCount;
            }
        }
        
        #endregion

        #region methods

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                _fieldIndex = dataR.MoreFieldOnRow();
                // A return of -1 from MoreFieldOnRow ends the row. Otherwise filedIndex turns the
                // column position into one of the case numbers below, and an unmatched number
                // fills no field.
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
					m_Tips = dataR.ReadString();
					break;
                    case 2:
					m_Type = dataR.ReadString();
					break;
                    case 3:
					m_DesIcon = dataR.ReadString();
					break;
                    case 4:
					m_Amount = dataR.ReadInt();
					break;
                    case 5:
					m_Weight = dataR.ReadInt();
					break;
                    case 6:
					m_LimitCount = dataR.ReadInt();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The capacity 7 matches the seven headers. Each number must equal the ReadRow case
            // that reads that column, so "Weight" at 5 lands in m_Weight.
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(7);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("Tips", 1);
			_fieldIndex.Add("Type", 2);
			_fieldIndex.Add("DesIcon", 3);
			_fieldIndex.Add("Amount", 4);
			_fieldIndex.Add("Weight", 5);
			_fieldIndex.Add("LimitCount", 6);
            return _fieldIndex;
        }
        #endregion
    }
}
