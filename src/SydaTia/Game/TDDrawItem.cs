/*
 * One row of the drawItem table: id, type, reward icon, amount, a can-double value, weight, max
 * draw count and a shot time, exposed as read-only properties. ReadRow fills the fields from a
 * DataStreamReader. It maps each column position through filedIndex to a slot number, and
 * GetFieldHeadIndex defines those slot numbers from header names. The numeric fields are EInt or
 * EFloat, converted implicitly when the getters return int or float.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class TDDrawItem
    {
        private EInt m_Id = 0;
        private string m_Type;
        private EFloat m_Amount = 0;
        private EInt m_CanDouble = 0;
        private string m_RwdIcon;
        private EInt m_Weight = 0;
        private EInt m_MaxDrawTime = 0;
        private string m_ShotTime;
        
        
        /// <summary>
        /// Empty hook that TDDrawItemTable.Parse calls after each row is read.
        /// </summary>
        public void Reset()
        {

        }

        public int id
        {
            get
            {
                return m_Id;
            }
        }
        
        public string type
        {
            get
            {
                return m_Type;
            }
        }
        
        public string rwdIcon
        {
            get
            {
                return m_RwdIcon;
            }
        }
        
        public float amount
        {
            get
            {
                return m_Amount;
            }
        }
        
        public int canDouble
        {
            get
            {
                return m_CanDouble;
            }
        }
        
        public int weight
        {
            get
            {
                return m_Weight;
            }
        }
        
        public int maxDrawTime
        {
            get
            {
                return m_MaxDrawTime;
            }
        }
        
        public string shotTime
        {
            get
            {
                return m_ShotTime;
            }
        }
        

        public void ReadRow(DataStreamReader dataR, int[] filedIndex)
        {
            int index = 0;
            // Reads fields until MoreFieldOnRow returns -1. The returned column position is
            // translated by filedIndex into a slot number.
            while ((index = dataR.MoreFieldOnRow()) != -1) 
            {
                // Slot numbers outside 0 to 7 match no case, so nothing is stored for that field.
                switch(filedIndex[index])
                {
                    case 0:
                        this.m_Id = dataR.ReadInt();
                        break;
                    case 1:
                        this.m_Type = dataR.ReadString();
                        break;
                    case 2:
                        this.m_RwdIcon = dataR.ReadString();
                        break;
                    case 3:
                        this.m_Amount = dataR.ReadFloat();
                        break;
                    case 4:
                        this.m_CanDouble = dataR.ReadInt();
                        break;
                    case 5:
                        this.m_Weight = dataR.ReadInt();
                        break;
                    case 6:
                        this.m_MaxDrawTime = dataR.ReadInt();
                        break;
                    case 7:
                        this.m_ShotTime = dataR.ReadString();
                        break;
                }
            }
        }        
        
        /// <summary>
        /// Header name to slot number. These numbers must match the cases in ReadRow.
        /// Dictionary.Add throws on a duplicate name.
        /// </summary>
        public static Dictionary<string, int> GetFieldHeadIndex()
        {
            var fieldIndexDic = new Dictionary<string, int>(8);
            fieldIndexDic.Add("Id", 0);
            fieldIndexDic.Add("Type", 1);
            fieldIndexDic.Add("RwdIcon", 2);
            fieldIndexDic.Add("Amount", 3);
            fieldIndexDic.Add("CanDouble", 4);
            fieldIndexDic.Add("Weight", 5);
            fieldIndexDic.Add("MaxDrawTime", 6);
            fieldIndexDic.Add("ShotTime", 7);
            return fieldIndexDic;
        }
    }
}
