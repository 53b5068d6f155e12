/*
 * Holds one row of the "creditJPTask" data: numeric id and order, a serverId string, title and
 * description text, limitType and limitValue, needNew, canDouble and ptNum integers, and handler
 * and data strings. ReadRow fills it from a DataStreamReader, using GetFieldHeadIndex's
 * header-to-number map to pick the field for each column. TDCreditJPTaskTable then indexes the
 * rows by serverId and filters them on limitType and limitValue.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class TDCreditJPTask
    {
        #region private attribute
        /// <summary>
        /// Columns missing from a row leave these defaults: 0 for the EInt fields and null for the
        /// strings.
        /// </summary>
        private EInt m_Id = 0;
        private EInt m_Order = 0;
        private string m_ServerId;
        private string m_Title;
        private string m_Des;
        private EInt m_LimitType = 0;
        private EInt m_LimitValue = 0;
        private EInt m_NeedNew = 0;
        private string m_QuestGoal;
        private EInt m_CanDouble = 0;
        private EInt m_PtNum = 0;
        private string m_Handler;
        private string m_Data;
        #endregion

        #region Constructor and Reset
        /// <summary>
        /// Has no body, so the table's call after storing the row leaves the stored values intact.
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
        public int order
        {
            get
            {
                return m_Order;
            }
        }
        /// <summary>
        /// Key for TDCreditJPTaskTable's serverId dictionary, where the first row with a given
        /// value wins.
        /// </summary>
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
        public string des
        {
            get
            {
                return m_Des;
            }
        }
        /// <summary>
        /// TDCreditJPTaskTable splits rows on this value. Rows with 0 are matched by limitValue in
        /// GetJPTaskShowByLevel, and rows with any other value go to GetGlobalJpTask.
        /// </summary>
        public int limitType
        {
            get
            {
                return m_LimitType;
            }
        }
        public int limitValue
        {
            get
            {
                return m_LimitValue;
            }
        }

        public int needNew
        {
            get
            {
                return m_NeedNew;
            }
        }
        public string questGoal
        {
            get
            {
                return m_QuestGoal;
            }
        }
        public int canDouble
        {
            get
            {
                return m_CanDouble;
            }
        }
        public int ptNum
        {
            get
            {
                return m_PtNum;
            }
        }
        public string handler
        {
            get
            {
                return m_Handler;
            }
        }
        public string data
        {
            get
            {
                return m_Data;
            }
        }
        
        #endregion

        #region methods

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                // Loops until MoreFieldOnRow gives -1. filedIndex turns each column position into
                // a case below, and a number with no case reads nothing.
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
					m_Order = dataR.ReadInt();
					break;
                    case 2:
					m_ServerId = dataR.ReadString();
					break;
                    case 3:
					m_Title = dataR.ReadString();
					break;
                    case 4:
					m_Des = dataR.ReadString();
					break;
                    case 5:
					m_LimitType = dataR.ReadInt();
					break;
                    case 6:
					m_LimitValue = dataR.ReadInt();
					break;
                    case 7:
					m_NeedNew = dataR.ReadInt();
					break;
                    case 8:
					m_QuestGoal = dataR.ReadString();
					break;
                    case 9:
					m_CanDouble = dataR.ReadInt();
					break;
                    case 10:
					m_PtNum = dataR.ReadInt();
					break;
                    case 11:
					m_Handler = dataR.ReadString();
					break;
                    case 12:
					m_Data = dataR.ReadString();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            // The capacity 13 matches the thirteen headers. Each number must match the ReadRow
            // case for its field; for example, "QuestGoal" maps to 8 and lands in m_QuestGoal.
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(13);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("Order", 1);
			_fieldIndex.Add("ServerId", 2);
			_fieldIndex.Add("Title", 3);
			_fieldIndex.Add("Des", 4);
			_fieldIndex.Add("LimitType", 5);
			_fieldIndex.Add("LimitValue", 6);
			_fieldIndex.Add("NeedNew", 7);
			_fieldIndex.Add("QuestGoal", 8);
			_fieldIndex.Add("CanDouble", 9);
			_fieldIndex.Add("PtNum", 10);
			_fieldIndex.Add("Handler", 11);
			_fieldIndex.Add("Data", 12);
            return _fieldIndex;
        }
        #endregion
    }
}
