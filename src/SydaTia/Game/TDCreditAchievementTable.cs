/*
 * Holds the rows parsed from the "creditAchievement" data as static lookups. Parse reads every row
 * into an int-keyed cache and an ordered list, and InitAchievementServerDict then indexes that
 * list by its serverId string. Parse and Reload empty all three collections, so
 * InitAchievementServerDict must be called again after each parse before GetAchievementConf can
 * find anything. Rows whose id repeats are dropped at parse time, and when several kept rows share
 * a serverId the earliest one in the list wins.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    public static class TDCreditAchievementTable
    {
        public static Dictionary<string, TDCreditAchievement> dictServerAchievements => m_DictServerAchievements;
        /// <summary>
        /// Keyed by serverId, and stays empty until InitAchievementServerDict runs after a parse.
        /// </summary>
        static Dictionary<string, TDCreditAchievement> m_DictServerAchievements = new Dictionary<string, TDCreditAchievement>();

        /// <summary>
        /// Called once per row after the row is stored, and it has no body.
        /// </summary>
        private static void CompleteRowAdd(TDCreditAchievement tdData)
        {
        }

        #region ==== 运行时公开方法 ====
        //配合服务器表初始化一次即可
        public static void InitAchievementServerDict()
        {
            // Walks the rows in file order, and ContainsKey keeps the first row for each serverId:
            // if rows 3 and 7 carry the same serverId, row 3 is the one returned later. Calling
            // this twice adds nothing new.
            for (int i = 0; i < m_DataList.Count; i++)
            {
                if (!m_DictServerAchievements.ContainsKey(m_DataList[i].serverId))
                {
                    m_DictServerAchievements.Add(m_DataList[i].serverId, m_DataList[i]);
                }
            }
        }
        
        public static TDCreditAchievement GetAchievementConf(string serverId)
        {
            // Returns null for an unknown serverId, and for every serverId before
            // InitAchievementServerDict has run.
            if (m_DictServerAchievements.ContainsKey(serverId))
            {
                return m_DictServerAchievements[serverId];
            }
            return null;
        }
        public static TDTableMetaData metaData => m_MetaData;
        /// <summary>
        /// Hands Parse and the name "creditAchievement" to TDTableMetaData, which is exposed
        /// through metaData.
        /// </summary>
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditAchievement");
        public static void Parse(byte[] fileData)
        {
            // All caches are cleared so a Reload replaces rows instead of merging;
            // InitAchievementServerDict fills the server-id dictionary again.
            m_DataCache.Clear();
            m_DataList.Clear();
            m_DictServerAchievements.Clear();

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            // Built once per parse, and the same array is passed to every row's ReadRow.
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditAchievement.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditAchievement _memberInstance = new TDCreditAchievement();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
                //数据恢复到默认状态
                _memberInstance.Reset();
                //一行添加完成
                CompleteRowAdd(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditAchievement)));
        }
        private static Dictionary<int, TDCreditAchievement> m_DataCache = new Dictionary<int, TDCreditAchievement>();
        private static List<TDCreditAchievement> m_DataList = new List<TDCreditAchievement>();
        private static void OnAddRow(TDCreditAchievement memberInstance)
        {
            int _key = memberInstance.id;
            // A repeated id is logged and that row is dropped from both collections, so the first
            // row with an id wins and count can be lower than the file's row count.
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditAchievementTable), _key));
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
        /// <summary>
        /// Returns the stored list itself, in file order and without the dropped duplicates. Parse
        /// clears it in place, so a held reference sees the new rows after a reload.
        /// </summary>
        public static List<TDCreditAchievement> dataList => m_DataList;
        public static TDCreditAchievement GetData(int key)
        {
            // A missing key logs a warning and yields null, so callers must check the result.
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditAchievement)));
            return null;
        }
        #endregion

    }
}
