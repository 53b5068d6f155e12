/*
 * Tracks how many times one jackpot wheel item has been won, and checks that count against the
 * item's amount cap and its guaranteed-draw thresholds. The config row is looked up by id on first
 * use and then cached. AddOneTime saves the local credit data right after each increment, while
 * ResetData only marks the record dirty.
 */
using Ixberex;
using System.Collections.Generic;
/// <summary>
/// 一行是一个item
/// </summary>
namespace SydaTia.Game
{
    public class CreditDrawItemData : DataDirtyHandler
    {
        public int id;
        /// <summary>
        /// 该道具已经被获取的记录 个数
        /// </summary>
        public int m_DrawNum;

        /// <summary>
        /// Filled by BindConf; GetConf binds lazily, so callers need not call BindConf first.
        /// </summary>
        private TDCreditJackpotItem conf;

        private TDCreditJackpotItem GetConf()
        {
            if (conf == null)
            {
                BindConf();
            }

            return conf;
        }

        public void AddOneTime()
        {
            //确定增加imte的物理数量，不要和金额一起增加
            if( CheckIsMax())
            {
                Log.e("已经达到限制值了，不应该再增加");
                return;
            }
            m_DrawNum += 1; 
            SetDataDirty();
            DataClassHandler<CreditLocalData>.Save();
        }

        public double GetCurAmount()
        {
            // The amount won so far is the per-win amount times the wins, e.g. 0.5 × 4 = 2.0.
            return GetConf().amount * m_DrawNum;
        }

        public bool CheckIsMax()
        {
            // A maxAmount of -1 means no cap; otherwise the item counts as capped once the won
            // amount reaches it, e.g. 2.0 against a cap of 2.
            if (GetConf().maxAmount != -1 && GetCurAmount() >= GetConf().maxAmount)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 绑定had配置信息
        /// </summary>
        public void BindConf()
        {
            conf = TDCreditJackpotItemTable.GetData(id);
        }

        /// <summary>
        /// 传入当前总的出发次数，获得该道具的保底出发次数
        /// </summary>
        /// <param name="_curTotalDrawTime"></param>
        /// <returns></returns>
        public bool CheckIsShotTime(int _curTotalDrawTime)
        {
            // The list is read as ascending, with entry i the total draw count at which win i+1 is
            // guaranteed. With [5, 12] and no wins, a total of 5 gives true; with one win, 12
            // gives true; an entry above the total ends the scan with false.
            List<int> shotTimeList = GetConf().GetShotTimeList();
            for (int i = 0; i < shotTimeList.Count; i++)
            {
                //相等且该档保底还没给过时触发
                if (shotTimeList[i] == _curTotalDrawTime && m_DrawNum < i + 1)
                {
                    return true;
                }
                //大于的时候代表还不到保底值
                else if (shotTimeList[i] > _curTotalDrawTime)
                {
                    return false;
                }
            }
            return false;
        }

        public void ResetData()
        {
            m_DrawNum = 0;
            SetDataDirty();
        }
    }
}
