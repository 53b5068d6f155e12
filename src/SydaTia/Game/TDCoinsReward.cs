using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One points band of the coinsReward and coinsRewardLow tables: the row holds while the
    /// player's points are below tarCoin, and gives the coins of each CoinScene (level pass,
    /// red-bag ball, combo red packet, wheel red packet).
    /// </summary>
    public class TDCoinsReward
    {
        #region private attribute
        private EInt m_Id = 0;
        private EInt m_TarCoin = 0;
        private EInt m_Level = 0;
        private EInt m_Collect = 0;
        private EInt m_Combo = 0;
        private EInt m_Wheel = 0;
        #endregion

        #region public attribute

        public int id
        {
            get
            {
                return m_Id;
            }
        }
        public int tarCoin
        {
            get
            {
                return m_TarCoin;
            }
        }
        public int level
        {
            get
            {
                return m_Level;
            }
        }
        public int collect
        {
            get
            {
                return m_Collect;
            }
        }
        public int combo
        {
            get
            {
                return m_Combo;
            }
        }
        public int wheel
        {
            get
            {
                return m_Wheel;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// The first row, in file order, whose tarCoin the player's points are below; past the
        /// last band the last row.
        /// </summary>
        public static TDCoinsReward GetTargetConf(List<TDCoinsReward> dataList)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                if (DataClassHandler<CreditLocalData>.data.GetPts() < dataList[i].tarCoin)
                {
                    return dataList[i];
                }
            }
            return dataList[dataList.Count - 1];
        }

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                // Case numbers follow the slots in GetFieldHeadIndex.
                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
					m_TarCoin = dataR.ReadInt();
					break;
                    case 2:
					m_Level = dataR.ReadInt();
					break;
                    case 3:
					m_Collect = dataR.ReadInt();
					break;
                    case 4:
					m_Combo = dataR.ReadInt();
					break;
                    case 5:
					m_Wheel = dataR.ReadInt();
					break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(6);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("TarCoin", 1);
			_fieldIndex.Add("Level", 2);
			_fieldIndex.Add("Collect", 3);
			_fieldIndex.Add("Combo", 4);
			_fieldIndex.Add("Wheel", 5);
            return _fieldIndex;
        }
        #endregion
    }
}
