using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// One slot-machine prize, keyed from 0 in reel order: type 1 is cash (value in 元, paid through
    /// the withdraw mission missionId), type 0 coins. A draw lands on it once the points pass
    /// tarCoin and both the sign count and the days since install pass tarDay, at most limit times
    /// (-1 for no limit); pos is the reel's stop position.
    /// </summary>
    public class TDSlot
    {
        #region private attribute
        private EInt m_Id = 0;
        private EInt m_Type = 0;
        private EFloat m_Value = 0f;
        private EFloat m_Pos = 0f;
        private EInt m_TarCoin = 0;
        private EInt m_TarDay = 0;
        private EInt m_Limit = 0;
        private string m_MissionId;
        #endregion

        #region public attribute
        public int id => m_Id;
        public int type => m_Type;
        public float value => m_Value;
        public float pos => m_Pos;
        public int tarCoin => m_TarCoin;
        public int tarDay => m_TarDay;
        public int limit => m_Limit;
        public string missionId => m_MissionId;
        #endregion

        #region methods
        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int _fieldIndex = 0;
            while (true)
            {
                _fieldIndex = dataR.MoreFieldOnRow();
                if (_fieldIndex == -1) break;

                switch (filedIndex[_fieldIndex])
                {
                    case 0:
                        m_Id = dataR.ReadInt();
                        break;
                    case 1:
                        m_Type = dataR.ReadInt();
                        break;
                    case 2:
                        m_Value = dataR.ReadFloat();
                        break;
                    case 3:
                        m_Pos = dataR.ReadFloat();
                        break;
                    case 4:
                        m_TarCoin = dataR.ReadInt();
                        break;
                    case 5:
                        m_TarDay = dataR.ReadInt();
                        break;
                    case 6:
                        m_Limit = dataR.ReadInt();
                        break;
                    case 7:
                        m_MissionId = dataR.ReadString();
                        break;
                }
            }
        }

        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            Dictionary<string, int> _fieldIndex = new Dictionary<string, int>(8);
            _fieldIndex.Add("Id", 0);
            _fieldIndex.Add("Type", 1);
            _fieldIndex.Add("Value", 2);
            _fieldIndex.Add("Pos", 3);
            _fieldIndex.Add("TarCoin", 4);
            _fieldIndex.Add("TarDay", 5);
            _fieldIndex.Add("Limit", 6);
            _fieldIndex.Add("MissionId", 7);
            return _fieldIndex;
        }
        #endregion
    }
}
