/*
 * Holds one parsed row of the ball-level table. ReadRow fills the fields from a DataStreamReader
 * through the column-to-slot array that the table builds from GetFieldHeadIndex. The getters then
 * serve those values. The Offset text is split into numbers only when GetOffsetX or GetOffsetY is
 * first called.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One ball level of the ballInfo table (Id is the level, 1 to 13): the scale of the ball, its
    /// collider radius and offset, and its mass. Offset is "x|y".
    /// </summary>
    public class TDBallInfo
    {
        #region private attribute
        /// <summary>
        /// Built from m_Offset by GetOffsetList and never reset, so it holds the Offset text read
        /// by ReadRow only if it is first requested after that read.
        /// </summary>
        private List<float> m_OffsetList;
        private EInt m_Id = 0;
        private EFloat m_SizeRate = 0.0f;
        private EFloat m_Radius = 0.0f;
        private EFloat m_Mass = 0.0f;
        private string m_Offset;
        #endregion

        #region public attribute

        public int id
        {
            get
            {
                return m_Id;
            }
        }
        public float sizeRate
        {
            get
            {
                return m_SizeRate;
            }
        }
        public float radius
        {
            get
            {
                return m_Radius;
            }
        }
        public float mass
        {
            get
            {
                return m_Mass;
            }
        }

        /// <summary>
        /// Takes index 0 of the split Offset. For "0.5|-1" this gives 0.5, and GetOffsetY gives -1.
        /// The Offset needs at least two entries or the list indexer throws.
        /// </summary>
        public float GetOffsetX()
        {
            return GetOffsetList()[0];
        }

        public float GetOffsetY()
        {
            return GetOffsetList()[1];
        }

        /// <summary>
        /// Parsed once from the Offset column and then cached.
        /// </summary>
        private List<float> GetOffsetList()
        {
            if (m_OffsetList == null)
            {
                m_OffsetList = Helper.String2ListFloat(m_Offset, "|");
            }
            return m_OffsetList;
        }

        #endregion

        #region methods

        /// <summary>
        /// Reads fields until MoreFieldOnRow returns -1. filedIndex turns each column position into
        /// a slot number, so the file's column order does not matter. A field whose column is never
        /// read keeps its initial zero or null.
        /// </summary>
        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                // Case numbers follow the slots in GetFieldHeadIndex.
                switch (filedIndex[_fieldIndex])
                {
                    case 0:
					m_Id = dataR.ReadInt();
					break;
                    case 1:
					m_SizeRate = dataR.ReadFloat();
					break;
                    case 2:
					m_Radius = dataR.ReadFloat();
					break;
                    case 3:
					m_Mass = dataR.ReadFloat();
					break;
                    case 4:
					m_Offset = dataR.ReadString();
					break;
                }
            }
        }

        /// <summary>
        /// The keys must match the file's column headers and the values the cases in ReadRow, so a
        /// new column needs an entry here and a case there.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(5);
			_fieldIndex.Add("Id", 0);
			_fieldIndex.Add("SizeRate", 1);
			_fieldIndex.Add("Radius", 2);
			_fieldIndex.Add("Mass", 3);
			_fieldIndex.Add("Offset", 4);
            return _fieldIndex;
        }
        #endregion
    }
}
