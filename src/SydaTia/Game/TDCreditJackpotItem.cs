/*
 * Holds one row of the "creditJackpotItem" data: an id, a portId string, text and icon fields,
 * float amount and maxAmount, integer canDouble and weight, and a shotTime string. ReadRow fills
 * the fields column by column through the header map from GetFieldHeadIndex. GetShotTimeList turns
 * shotTime into a list of ints once and keeps that list.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class TDCreditJackpotItem
    {
        #region private attribute

        /// <summary>
        /// Cache for GetShotTimeList. It is null until that method's first call, and ReadRow never
        /// fills it.
        /// </summary>
        private List<int> m_ShotTimeList;
        private EInt m_Id = 0;
        private string m_PortId;
        private string m_Des;
        private string m_Type;
        private string m_RwdIcon;
        /// <summary>
        /// Missing columns leave 0.0f in the EFloat fields, 0 in the EInt fields and null in the
        /// strings.
        /// </summary>
        private EFloat m_Amount = 0.0f;
        private EInt m_CanDouble = 0;
        private EInt m_Weight = 0;
        private EFloat m_MaxAmount = 0.0f;
        private string m_ShotTime;
        #endregion

        #region Constructor and Reset

        /// <summary>
        /// Parses on the first call and returns the same list object afterwards, so any change a
        /// caller makes to the list is seen by later callers.
        /// </summary>
        public List<int> GetShotTimeList()
        {
            if (m_ShotTimeList == null)
            {
                // Splits on "|", so "1|3|5" becomes [1, 3, 5].
                m_ShotTimeList = Ixberex.Helper.String2ListInt(shotTime,"|");
            }
			return m_ShotTimeList;
        }
        
        /// <summary>
        /// Empty, so calling it after the row is stored keeps every field and the cached shot-time
        /// list.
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
        /// <summary>
        /// TDCreditJackpotItemTable keys its second dictionary on this value, keeping the first row
        /// per portId.
        /// </summary>
        public string portId
        {
            get
            {
                return m_PortId;
            }
        }
        public string des
        {
            get
            {
                return m_Des;
            }
        }
        public string type
        {
            get
            {
                return m_Type;
            }
        }
        public string rwdIcon
        {
            get
            {
                return m_RwdIcon;
            }
        }
        public float amount
        {
            get
            {
                return m_Amount;
            }
        }
        public int canDouble
        {
            get
            {
                return m_CanDouble;
            }
        }
        public int weight
        {
            get
            {
                return m_Weight;
            }
        }
        public float maxAmount
        {
            get
            {
                return m_MaxAmount;
            }
        }
        public string shotTime
        {
            get
            {
                return m_ShotTime;
            }
        }
        
        #endregion

        #region methods

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                // A return of -1 from MoreFieldOnRow ends the row. Cases 5 and 8 are read with
                // ReadFloat, the other cases with ReadInt or ReadString to match their field.
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
					m_PortId = dataR.ReadString();
					break;
                    case 2:
					m_Des = dataR.ReadString();
					break;
                    case 3:
					m_Type = dataR.ReadString();
					break;
                    case 4:
					m_RwdIcon = dataR.ReadString();
					break;
                    case 5:
					m_Amount = dataR.ReadFloat();
					break;
                    case 6:
					m_CanDouble = dataR.ReadInt();
					break;
                    case 7:
					m_Weight = dataR.ReadInt();
					break;
                    case 8:
					m_MaxAmount = dataR.ReadFloat();
					break;
                    case 9:
					m_ShotTime = dataR.ReadString();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The capacity 10 matches the ten headers. Each number must equal the ReadRow case, so
            // "ShotTime" at 9 fills m_ShotTime, which GetShotTimeList later splits.
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(10);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("PortId", 1);
			_fieldIndex.Add("Des", 2);
			_fieldIndex.Add("Type", 3);
			_fieldIndex.Add("RwdIcon", 4);
			_fieldIndex.Add("Amount", 5);
			_fieldIndex.Add("CanDouble", 6);
			_fieldIndex.Add("Weight", 7);
			_fieldIndex.Add("MaxAmount", 8);
			_fieldIndex.Add("ShotTime", 9);
            return _fieldIndex;
        }
        #endregion
    }
}
