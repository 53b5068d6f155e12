/*
 * Static store for drawItem rows. Parse reads the table bytes and builds each TDDrawItem. It keeps
 * each row by id in a dictionary and in file order in a list. metaData pairs Parse with the table
 * name "drawItem".
 */
using System.Collections.Generic;
using UnityEngine;
using Ixberex;

namespace SydaTia.Game
{
    public static class TDDrawItemTable
    {
        private static Dictionary<int, TDDrawItem> m_DataCache = new Dictionary<int, TDDrawItem>();
        private static List<TDDrawItem> m_DataList = new List<TDDrawItem>();
       
        /// <summary>
        /// Empty per-row hook, called last for each row.
        /// </summary>
        static void CompleteRowAdd(TDDrawItem tdData)
        {
            
        }

        private static TDTableMetaData m_MetaData = new TDTableMetaData(Parse, "drawItem");

        public static TDTableMetaData metaData
        {
            get{ return m_MetaData;}
        }        

        public static void Parse(byte[] fileData)
        {
            // Both collections are cleared, so parsing again replaces the previous contents.
            m_DataCache.Clear();
            m_DataList.Clear();

            DataStreamReader dataR = new DataStreamReader(fileData);
            int rowCount = dataR.GetRowCount();
            // Maps the file's header columns to the slot numbers from GetFieldHeadIndex.
            int[] filedIndex = dataR.GetFieldIndex(TDDrawItem.GetFieldHeadIndex());
            for (int i = 0; i < rowCount; i++) 
            {
                TDDrawItem memberInstance = new TDDrawItem();
                memberInstance.ReadRow(dataR, filedIndex);
                OnAddRow(memberInstance);
                memberInstance.Reset();
                CompleteRowAdd(memberInstance);
            }
            Log.i("Parse Success TDDrawItem");
        }
        
        private static void OnAddRow(TDDrawItem memberInstance)
        {
            int key = memberInstance.id;
            // A duplicate id is logged and its row dropped from both collections; the first row
            // with that id stays.
            if(m_DataCache.ContainsKey(key))
            {
                Log.e(string.Format("Invaild,  TDDrawItemTable Id already exists {0}", key));
                return;
            }
            m_DataCache.Add(key, memberInstance);
            m_DataList.Add(memberInstance);
        }

        /// <summary>
        /// Same as Parse.
        /// </summary>
        public static void Reload(byte[] fileData)
        {
            Parse(fileData);
        }

        public static int count
        {
            get
            {
                // Equals the list's count, since rows are added to both collections together or to
                // neither.
                return m_DataCache.Count;
            }
        }

        public static List<TDDrawItem> dataList
        {
            get
            {
                // Returns the internal list itself, so changes to it change the table.
                return m_DataList;
            }
        }
        
        public static TDDrawItem GetData(int key)
        {
            if (m_DataCache.ContainsKey(key))
            {
                return m_DataCache[key];
            }

            // A missing key logs a warning and returns null.
            Log.w(string.Format("Can't find key {0} in TDDrawItem", key));
            return null;
        }
    }
}
