/*
 * Loads the creditPrize table and keeps every row twice: in a dictionary for GetData by id, and in
 * a list in file order for dataList. Parse clears and refills both containers in place from the
 * file bytes. OnAddRow adds each new id to both, so the two always hold the same rows.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Jackpot prize table, indexed by numeric id; the row order is the order of the prize items
    /// on the jackpot panel.
    /// </summary>
    public static class TDCreditPrizeTable
    {
        #region ==== 运行时公开方法 ====

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditPrize");
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            // The list is cleared rather than replaced, so a reference taken from dataList before
            // a reload sees the new rows afterwards.
            m_DataList.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditPrize.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditPrize _memberInstance = new TDCreditPrize();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditPrize)));
        }
        private static Dictionary<int, TDCreditPrize> m_DataCache = new Dictionary<int, TDCreditPrize>();
        private static List<TDCreditPrize> m_DataList = new List<TDCreditPrize>();
        private static void OnAddRow(TDCreditPrize memberInstance)
        {
            int _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                // A duplicate id keeps the first row in both containers, so it takes only one
                // place in the list order.
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditPrizeTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            m_DataList.Add(memberInstance);
        }
        /// <summary>
        /// Returns the table's own list, not a copy. A caller that adds or removes items changes
        /// what later callers of dataList see.
        /// </summary>
        public static List<TDCreditPrize> dataList => m_DataList;
        public static TDCreditPrize GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            // An unknown id gives null after a warning.
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditPrize)));
            return null;
        }
        #endregion

    }
}
