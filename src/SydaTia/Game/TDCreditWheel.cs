using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One prize-wheel slice: type names a WheelRewardType, amount the balls it gives (a Redpack
    /// pays from the coin table instead), tips the text shown.
    /// </summary>
    public class TDCreditWheel
    {
        #region private attribute
        private EInt m_Id = 0;
        private string m_Type;
        private EInt m_Amount = 0;
        private string m_Tips;
        #endregion

        #region public attribute
        public int id => m_Id;
        public string type => m_Type;
        public int amount => m_Amount;
        public string tips => m_Tips;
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
                        m_Type = dataR.ReadString();
                        break;
                    case 2:
                        m_Amount = dataR.ReadInt();
                        break;
                    case 3:
                        m_Tips = dataR.ReadString();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(4);
            _fieldIndex.Add("Id", 0);
            _fieldIndex.Add("Type", 1);
            _fieldIndex.Add("Amount", 2);
            _fieldIndex.Add("Tips", 3);
            return _fieldIndex;
        }
        #endregion
    }
}
