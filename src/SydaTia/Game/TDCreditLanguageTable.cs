/*
 * Loads the creditLanguage table into a dictionary keyed by each row's string id and serves its
 * texts. Parse rebuilds the dictionary from the file bytes, and GetFormat is the only method that
 * reads it.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Texts of the rewards layer, looked up by their string id.
    /// </summary>
    public static class TDCreditLanguageTable
    {
        #region ==== 运行时公开方法 ====

        /// <summary>
        /// The text for key; an unknown key is logged and returned as it is.
        /// </summary>
        public static string GetFormat(string key)
        {
            if (!m_DataCache.ContainsKey(key))
            {
                Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditLanguage)));
                // Returning the key lets a missing text appear on screen as its id instead of as
                // empty or null.
                return key;
            }

            // GetFormat fills in nothing itself; it only returns the stored text.
            return m_DataCache[key].value;
        }

        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditLanguage");
        public static void Parse(byte[] fileData)
        {
            // Cleared so that a reload replaces the texts rather than logging every id as a
            // duplicate.
            m_DataCache.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditLanguage.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditLanguage _memberInstance = new TDCreditLanguage();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditLanguage)));
        }
        private static Dictionary<string, TDCreditLanguage> m_DataCache = new Dictionary<string, TDCreditLanguage>();
        private static void OnAddRow(TDCreditLanguage memberInstance)
        {
            string _key = memberInstance.id;
            if (m_DataCache.ContainsKey(_key))
            {
                // A repeated string id keeps the first text read; the later row is logged and
                // dropped.
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditLanguageTable), _key));
                return;
            }

            m_DataCache.Add(_key, memberInstance);
        }
        #endregion

    }
}
