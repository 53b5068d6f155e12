/*
 * Loads the "creditJackpotItem" rows into an id cache and a file-ordered list, and InitServerDict
 * adds a dictionary keyed by each row's portId for GetServerConf. Parse and Reload empty all
 * three, so InitServerDict has to run again after every parse before portId lookups succeed.
 * IsContainsKey and GetData both check the id cache, but only GetData logs when an id is missing.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    public static class TDCreditJackpotItemTable
    {
        private static void CompleteRowAdd(TDCreditJackpotItem tdData)
        {
        }
        /// <summary>
        /// Keyed by portId, not by id, and filled only by InitServerDict.
        /// </summary>
        private static Dictionary<string, TDCreditJackpotItem> m_DictServerDrawItem = new Dictionary<string, TDCreditJackpotItem>();
        private static List<TDCreditJackpotItem> m_LstCreditDrawItem;

        #region ==== 运行时公开方法 ====

        public static Dictionary<string, TDCreditJackpotItem> dictServerDrawItem => m_DictServerDrawItem;

        public static void InitServerDict()
        {
            // Keeps the first row for each portId and skips any later row with the same portId, so
            // calling this twice adds nothing.
            for (int i = 0; i < m_DataList.Count; i++)
            {
                if (!m_DictServerDrawItem.ContainsKey(m_DataList[i].portId))
                {
                    m_DictServerDrawItem.Add(m_DataList[i].portId, m_DataList[i]);
                }
            }
        }

        /// <summary>
        /// Looks up by PortId and returns null before InitServerDict or for an unknown key.
        /// </summary>
        public static TDCreditJackpotItem GetServerConf(string serverId)
        {
            if (m_DictServerDrawItem.ContainsKey(serverId))
            {
                return m_DictServerDrawItem[serverId];
            }
            return null;
        }

        /// <summary>
        /// Unlike GetData, a missing id gives false without logging a warning.
        /// </summary>
        public static bool IsContainsKey(int key)
        {
            return m_DataCache.ContainsKey(key);
        }

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditJackpotItem");
        public static void Parse(byte[] fileData)
        {
            // The PortId dictionary is cleared too; InitServerDict fills it again.
            m_DataCache.Clear();
            m_DataList.Clear();
            m_DictServerDrawItem.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            // Built once per parse and shared by every row's ReadRow.
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditJackpotItem.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditJackpotItem _memberInstance = new TDCreditJackpotItem();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
                //数据恢复到默认状态
                _memberInstance.Reset();
                //一行添加完成
                CompleteRowAdd(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditJackpotItem)));
        }
        private static Dictionary<int, TDCreditJackpotItem> m_DataCache = new Dictionary<int, TDCreditJackpotItem>();
        private static List<TDCreditJackpotItem> m_DataList = new List<TDCreditJackpotItem>();
        private static void OnAddRow(TDCreditJackpotItem memberInstance)
        {
            int _key = memberInstance.id;
            // The first row with an id wins. A later duplicate is logged and kept out of both the
            // cache and the list, so InitServerDict never sees it.
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditJackpotItemTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            m_DataList.Add(memberInstance);
        }
        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }

        /// <summary>
        /// Counts the distinct ids kept, which can be below the file's row count when duplicates
        /// were dropped.
        /// </summary>
        public static int count
        {
            get
            {
                return m_DataCache.Count;
            }
        }
        public static List<TDCreditJackpotItem> dataList => m_DataList;
        /// <summary>
        /// A missing id logs a warning and returns null.
        /// </summary>
        public static TDCreditJackpotItem GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditJackpotItem)));
            return null;
        }
        #endregion

    }
}
