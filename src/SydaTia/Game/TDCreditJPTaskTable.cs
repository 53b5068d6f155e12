/*
 * Loads the "creditJPTask" rows and serves several views of them. Parse builds an id cache and a
 * file-ordered list, InitServerDict builds a serverId dictionary, GetJpTasksByType caches lists
 * per limitType, and GetGlobalJpTask collects the rows with a nonzero limitType. Parse clears
 * every one of these views. The lazy lists rebuild on demand after a reload, but the serverId
 * dictionary stays empty until InitServerDict is called again. The type lists and the global list
 * are the same objects for every caller.
 */
using System.Collections.Generic;

using Ixberex;

namespace SydaTia.Game
{
    public static class TDCreditJPTaskTable
    {
        private static void CompleteRowAdd(TDCreditJPTask tdData)
        {
        }
        /// <summary>
        /// Keyed by serverId, keeping the first row in file order for each serverId.
        /// </summary>
        private static Dictionary<string, TDCreditJPTask> m_DictServerJPTask = new Dictionary<string, TDCreditJPTask>();
        /// <summary>
        /// Per-type results cached by GetJpTasksByType; Parse clears it.
        /// </summary>
        public static Dictionary<int, List<TDCreditJPTask>> m_DicJPTask = new Dictionary<int, List<TDCreditJPTask>>();
        /// <summary>
        /// Null until GetGlobalJpTask first runs, and reset to null by Parse.
        /// </summary>
        private static List<TDCreditJPTask> m_LstJPTask;

        #region ==== 运行时公开方法 ====

        public static Dictionary<string, TDCreditJPTask> dictServerJPTask => m_DictServerJPTask;

        //配合服务器表初始化一次即可
        public static void InitServerDict()
        {
            // Skipping keys that already exist keeps the first row per serverId, and repeated
            // calls add nothing.
            for (int i = 0; i < m_DataList.Count; i++)
            {
                if (!m_DictServerJPTask.ContainsKey(m_DataList[i].serverId))
                {
                    m_DictServerJPTask.Add(m_DataList[i].serverId, m_DataList[i]);
                }
            }
        }

        /// <summary>
        /// Returns null for an unknown serverId, and for every serverId before InitServerDict has
        /// run.
        /// </summary>
        public static TDCreditJPTask GetServerConf(string serverId)
        {
            if (m_DictServerJPTask.ContainsKey(serverId))
            {
                return m_DictServerJPTask[serverId];
            }

            return null;
        }

        /// <summary>
        /// The first call for a type scans all rows and caches the list, even when it is empty, so
        /// later calls return that same list until the next Parse.
        /// </summary>
        public static List<TDCreditJPTask> GetJpTasksByType(int type)
        {
            if (m_DicJPTask.ContainsKey(type))
            {
                return m_DicJPTask[type];
            }

            List<TDCreditJPTask> list = new List<TDCreditJPTask>();
            
            for (int i = 0; i < dataList.Count; i++)
            {
                var jptableData = dataList[i];
                // For example, rows with limitType 0, 2, 0, 3 give type 0 the first and third rows
                // and type 2 only the second. Type 5 gets an empty list, which is still cached.
                if (jptableData.limitType == type)
                {
                    list.Add(jptableData);
                }
            }
            
            m_DicJPTask.Add(type,list);
            return list;
        }

        /// <summary>
        /// Returns the first row in file order with limitType 0 and limitValue equal to level, or
        /// null when no row matches. Nothing is cached.
        /// </summary>
        public static TDCreditJPTask GetJPTaskShowByLevel(int level)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                var jptableData = dataList[i];
                if (jptableData.limitType == 0 && jptableData.limitValue == level)
                {
                    return jptableData;
                }
            }

            return null;
        }

        public static List<TDCreditJPTask> GetGlobalJpTask()
        {
            // Only a non-empty list counts as cached, so when no row has a nonzero limitType the
            // list is rebuilt on every call.
            if (m_LstJPTask!=null&&m_LstJPTask.Count>0)
            {
                return m_LstJPTask;
            }

            m_LstJPTask = new List<TDCreditJPTask>();
            for (int i = 0; i < dataList.Count; i++)
            {
                var jptableData = dataList[i];
                // Rows with limitType 0 are left out. With limitTypes 0, 2, 0, 3 this keeps the
                // second and fourth rows.
                if (jptableData.limitType != 0)
                {
                    m_LstJPTask.Add(jptableData);
                }
            }

            return m_LstJPTask;
        }
        
        
        public static TDTableMetaData metaData => m_MetaData;
        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "creditJPTask");
        public static void Parse(byte[] fileData)
        {
            // Clearing the lazy caches here stops GetJpTasksByType and GetGlobalJpTask from
            // returning rows from the previous load.
            m_DataCache.Clear();
            m_DataList.Clear();
            m_DictServerJPTask.Clear();
            m_DicJPTask.Clear();
            m_LstJPTask = null;

            var _fileStreamReader = new DataStreamReader(fileData);
            //得到拥有数据的行
            var _rowCount = _fileStreamReader.GetRowCount();
            var _filedIndexArray = _fileStreamReader.GetFieldIndex(TDCreditJPTask.GetFieldHeadIndex());
            for (int _rowIndex = 0; _rowIndex < _rowCount; _rowIndex++)
            {
                //解析每一行
                TDCreditJPTask _memberInstance = new TDCreditJPTask();
                _memberInstance.ReadRow(_fileStreamReader, _filedIndexArray);
                //添加
                OnAddRow(_memberInstance);
                //数据恢复到默认状态
                _memberInstance.Reset();
                //一行添加完成
                CompleteRowAdd(_memberInstance);
            }

            Log.i(string.Format("Parse Success {0}", nameof(TDCreditJPTask)));
        }
        private static Dictionary<int, TDCreditJPTask> m_DataCache = new Dictionary<int, TDCreditJPTask>();
        private static List<TDCreditJPTask> m_DataList = new List<TDCreditJPTask>();
        private static void OnAddRow(TDCreditJPTask memberInstance)
        {
            int _key = memberInstance.id;
            // A duplicate id is logged and the later row is dropped from every view, because all
            // the views are built from m_DataList.
            if (m_DataCache.ContainsKey(_key))
            {
                Log.e(string.Format("Invaild,  {0} Id already exists {1}", nameof(TDCreditJPTaskTable), _key));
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
        public static List<TDCreditJPTask> dataList => m_DataList;
        /// <summary>
        /// A missing id logs a warning and returns null.
        /// </summary>
        public static TDCreditJPTask GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }
            Log.w(string.Format("Can't find key {0} in {1}", key, nameof(TDCreditJPTask)));
            return null;
        }
        #endregion

    }
}
