/*
 * Loads the "creditConst" rows and exposes them as a string key/value lookup. Parse fills an
 * int-keyed cache and an ordered list, InitConst copies each row's key and value into
 * m_CreditConsts, and the GetKey methods read from that dictionary. Because Parse clears
 * m_CreditConsts, the getters return their defaults (null, 0 or false) until InitConst has run
 * again. GetKeyInt and GetKeyBool convert the stored text with int.Parse on every call.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    public static class TDCreditConstTable
    {
        /// <summary>
        /// Filled only by InitConst, and maps each row's key string to its value string.
        /// </summary>
        private static Dictionary<string, string> m_CreditConsts = new Dictionary<string, string>();
        private static void CompleteRowAdd(TDCreditConst tdData)
        {
        }

        #region ==== 运行时公开方法 ====

        /// <summary>
        /// Call after each Parse; if a key repeats, the first value is kept and later ones are
        /// ignored.
        /// </summary>
        public static void InitConst()
        {
            for (int i = 0; i < m_DataList.Count; i++)
            {
                if (!m_CreditConsts.ContainsKey(m_DataList[i].key))
                {
                    m_CreditConsts.Add(m_DataList[i].key, m_DataList[i].value);
                }
            }
        }

        /// <summary>
        /// Returns null both for an unknown key and for any key before InitConst has run.
        /// </summary>
        public static string GetKeyStr(string key)
        {
            if (m_CreditConsts.ContainsKey(key))
            {
                return m_CreditConsts[key];
            }

            return null;
        }
        
        /// <summary>
        /// A missing key gives 0, the same result as a stored "0", so the two cannot be told apart
        /// here. A stored value that is not an integer makes int.Parse throw.
        /// </summary>
        public static int GetKeyInt(string key)
        {
            if (m_CreditConsts.ContainsKey(key))
            {
                return int.Parse(m_CreditConsts[key]);
            }

            return 0;
        }

        /// <summary>
        /// True only for a value above zero: "1" or "5" give true, "0" or "-1" give false, and a
        /// missing key gives false.
        /// </summary>
        public static bool GetKeyBool(string key)
        {
            if (m_CreditConsts.ContainsKey(key))
            {
                int value = int.Parse(m_CreditConsts[key]);
                return value > 0;
            }

            return false;
        }
        
        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditConst");
        public static void Parse(byte[] fileData)
        {
            // m_CreditConsts is cleared too; InitConst fills it again.
            m_DataCache.Clear();
            m_DataList.Clear();
            m_CreditConsts.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditConst.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditConst _memberInstance = new TDCreditConst();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
                //数据恢复到默认状态
                _memberInstance.Reset();
                //一行添加完成
                CompleteRowAdd(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditConst)));
        }
        private static Dictionary<int, TDCreditConst> m_DataCache = new Dictionary<int, TDCreditConst>();
        private static List<TDCreditConst> m_DataList = new List<TDCreditConst>();
        private static void OnAddRow(TDCreditConst memberInstance)
        {
            int _key = memberInstance.id;
            // The first row for an id wins. A later duplicate is logged and left out of both
            // m_DataCache and m_DataList, and so InitConst never sees it.
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditConstTable), _key));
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
        public static List<TDCreditConst> dataList => m_DataList;
        /// <summary>
        /// Looks up by the numeric id, not by the key string. A missing id logs a warning and
        /// returns null.
        /// </summary>
        public static TDCreditConst GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditConst)));
            return null;
        }
        #endregion

    }
}
