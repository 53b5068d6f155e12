/*
 * Loads the "creditDrawRule" rows into a static cache keyed by id and a list in file order, with
 * no secondary index. Parse and Reload clear both before reading, so each parse replaces the
 * previous rows. GetData, count and dataList then read the results.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    public static class TDCreditDrawRuleTable
    {
        /// <summary>
        /// Runs after each stored row and has no body.
        /// </summary>
        private static void CompleteRowAdd(TDCreditDrawRule tdData)
        {
        }

        #region ==== 运行时公开方法 ==== 

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditDrawRule");
        public static void Parse(byte[] fileData)
        {
            // Both collections are emptied so that a reload replaces the rows instead of merging
            // them with the previous ones.
            m_DataCache.Clear();
            m_DataList.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditDrawRule.GetFieldHeadIndex());
            // Each row gets a new instance, because the stored object is kept by reference in both
            // collections.
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditDrawRule _memberInstance = new TDCreditDrawRule();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
                //数据恢复到默认状态
                _memberInstance.Reset();
                //一行添加完成
                CompleteRowAdd(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditDrawRule)));
        }
        private static Dictionary<int, TDCreditDrawRule> m_DataCache = new Dictionary<int, TDCreditDrawRule>();
        private static List<TDCreditDrawRule> m_DataList = new List<TDCreditDrawRule>();
        private static void OnAddRow(TDCreditDrawRule memberInstance)
        {
            int _key = memberInstance.id;
            // A repeated id is logged and the later row is dropped. For ids 4, 5, 4 the table
            // keeps two rows and count is 2.
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditDrawRuleTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            m_DataList.Add(memberInstance);
        }
        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }

        public static int count
        {
            get
            {
                return m_DataCache.Count;
            }
        }
        public static List<TDCreditDrawRule> dataList => m_DataList;
        /// <summary>
        /// A missing key logs a warning and returns null.
        /// </summary>
        public static TDCreditDrawRule GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditDrawRule)));
            return null;
        }
        #endregion

    }
}
