using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Slot-machine prize table, keyed by reel index.
    /// </summary>
    public static class TDSlotTable
    {
        #region ==== 运行时公开方法 ====

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "slot");
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDSlot.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDSlot _memberInstance = new TDSlot();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDSlot)));
        }
        private static Dictionary<int, TDSlot> m_DataCache = new Dictionary<int, TDSlot>();
        private static void OnAddRow(TDSlot memberInstance)
        {
            int _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDSlotTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
        }

        public static int count => m_DataCache.Count;

        public static TDSlot GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDSlot)));
            return null;
        }
        #endregion
    }
}
