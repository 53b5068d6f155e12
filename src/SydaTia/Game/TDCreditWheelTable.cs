using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Prize-wheel slices in file order; slice i of the wheel is dataList[i].
    /// </summary>
    public static class TDCreditWheelTable
    {
        #region ==== 运行时公开方法 ====

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditWheel");
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditWheel.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditWheel _memberInstance = new TDCreditWheel();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditWheel)));
        }
        private static Dictionary<int, TDCreditWheel> m_DataCache = new Dictionary<int, TDCreditWheel>();
        private static List<TDCreditWheel> m_DataList = new List<TDCreditWheel>();
        private static void OnAddRow(TDCreditWheel memberInstance)
        {
            int _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditWheelTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            m_DataList.Add(memberInstance);
        }

        public static int count => m_DataCache.Count;
        public static List<TDCreditWheel> dataList => m_DataList;
        #endregion
    }
}
