/*
 * Loads the creditTask table into an id dictionary and a file-ordered list, and exposes only the
 * list, through dataList. Parse clears both containers and refills them in place from the file
 * bytes.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Daily task table, in file order.
    /// </summary>
    public static class TDCreditTaskTable
    {
        #region ==== 运行时公开方法 ====

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditTask");
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            // Emptied in place rather than replaced, so a list reference taken from dataList
            // earlier stays current after a reload.
            m_DataList.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditTask.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditTask _memberInstance = new TDCreditTask();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditTask)));
        }
        private static Dictionary<int, TDCreditTask> m_DataCache = new Dictionary<int, TDCreditTask>();
        private static List<TDCreditTask> m_DataList = new List<TDCreditTask>();
        private static void OnAddRow(TDCreditTask memberInstance)
        {
            int _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                // A duplicate id keeps the first row. The later one reaches neither container, so
                // it never appears in dataList.
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditTaskTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            m_DataList.Add(memberInstance);
        }

        /// <summary>
        /// Returns the table's own list, not a copy, in file order with duplicate ids left out.
        /// </summary>
        public static List<TDCreditTask> dataList => m_DataList;
        #endregion
    }
}
