using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Local withdraw tiers, in file order; used until the server's withdraw info replaces them.
    /// </summary>
    public static class TDCreditWithdrawTable
    {
        #region ==== 运行时公开方法 ====

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditWithdraw");
        public static void Parse(byte[] fileData)
        {
            m_DataCache.Clear();
            m_DataList.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditWithdraw.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditWithdraw _memberInstance = new TDCreditWithdraw();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditWithdraw)));
        }
        private static Dictionary<int, TDCreditWithdraw> m_DataCache = new Dictionary<int, TDCreditWithdraw>();
        private static List<TDCreditWithdraw> m_DataList = new List<TDCreditWithdraw>();
        private static void OnAddRow(TDCreditWithdraw memberInstance)
        {
            int _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditWithdrawTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
            m_DataList.Add(memberInstance);
        }

        public static List<TDCreditWithdraw> dataList => m_DataList;
        #endregion

    }
}
