/*
 * Loads the coinsRewardLow table, keeping each row both by Id and in file order. It picks the row
 * for the player's current points through TDCoinsReward.GetTargetConf. Parse must have loaded at
 * least one row before GetTargetConf is called, because with an empty list the fallback index is
 * -1 and the list indexer throws.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// The smaller coins paid by scene once the player has passed 100 levels today, by points band.
    /// </summary>
    public static class TDCoinsRewardLowTable
    {
        #region ==== 运行时公开方法 ====

        public static TDCoinsReward GetTargetConf()
        {
            // The list is passed, not the dictionary, because the band choice depends on row
            // order. With tarCoin 1000 then 5000, 3000 points pick the second row, and 9000 points
            // also fall back to that row as the last one.
            return TDCoinsReward.GetTargetConf(m_DataList);
        }

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "coinsRewardLow");
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCoinsReward.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCoinsReward _memberInstance = new TDCoinsReward();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCoinsRewardLowTable)));
        }
        private static Dictionary<int, TDCoinsReward> m_DataCache = new Dictionary<int, TDCoinsReward>();
        private static List<TDCoinsReward> m_DataList = new List<TDCoinsReward>();
        private static void OnAddRow(TDCoinsReward memberInstance)
        {
            int _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCoinsRewardLowTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            // Only rows with a new Id reach the list, so a duplicate Id never adds a second band.
            m_DataList.Add(memberInstance);
        }
        #endregion

    }
}
