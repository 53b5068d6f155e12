using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One local withdraw tier: the cash amount in yuan, kept as text, and the points it needs.
    /// </summary>
    public class TDCreditWithdraw
    {
        #region private attribute
        private EInt m_Id = 0;
        private string m_Cash;
        private EInt m_NeedPt = 0;
        #endregion

        #region public attribute

        public int id
        {
            get
            {
                return m_Id;
            }
        }
        public string cash
        {
            get
            {
                return m_Cash;
            }
        }
        public int needPt
        {
            get
            {
                return m_NeedPt;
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
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
					m_Cash = dataR.ReadString();
					break;
                    case 2:
					m_NeedPt = dataR.ReadInt();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(3);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("Cash", 1);
			_fieldIndex.Add("NeedPt", 2);
            return _fieldIndex;
        }
        #endregion
    }
}
