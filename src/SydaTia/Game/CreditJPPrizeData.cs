/*
 * Holds one exchange prize: its config row, the goal amount and how many times it has been
 * claimed. RequestAward checks the amount and the three-claim limit, then sends the reward event
 * with portId. The claim count rises only when GetReward runs.
 */
using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// 好友任务和表里同步，其他的数据解析完之后自己计算
   /// </summary>
    public class CreditJPPrizeData : DataDirtyHandler
    {
        public int id;
        #region 标题
        public string title;
        #endregion
        #region 目标进度
       /// <summary>
       /// 需要多少领取次数 默认10次
       /// </summary>
        public double goal = 10;
        /// <summary>
        /// 当前的领取数量
        /// </summary>
        public int completeTimes;
        #endregion
        #region La数据

        public string portId;
        private TDCreditPrize m_Conf;

        #endregion

        public TDCreditPrize conf
        {
            get
            {
                return this.m_Conf;
            }
        }
        /// <summary>
        /// 活动多轮会重复，所以动态更新标题
        /// </summary>
        /// <param name="tit"></param>
        public void UpdateTitle(string tit)
        {
            title = tit;
            this.SetDataDirty();
        }

        public void UpdateGoal(double count)
        {
            goal = count;
            SetDataDirty();
        }

        /// <summary>
        /// 兑换道具，当前数量大于goal并且completeTime小于3次，才可以申请奖励
        /// </summary>
        /// <returns></returns>
        public bool RequestAward(double current)
        {
            if (current < goal)
            {
                return false;
            }

            if (completeTimes >= 3)
            {
                TSingleton<FloatMessage>.S.ShowMsg("活动火爆，兑换空了");
                return false;
            }

            // Returning true only means the request was sent; portId comes from BindConf or from
            // the last GetReward.
            TSingleton<EventSystem>.S.Send<CreditEventID>(CreditEventID.OnCreditTaskRewardGet, this.portId);

            return true;
        }

        public void GetReward()
        {
            completeTimes += 1;
            // This reads m_Conf, so BindConf must have found a config row before GetReward runs.
            this.portId = this.m_Conf.serverId;
            this.SetDataDirty();
        }

        public void BindConf()
        {
            m_Conf = TDCreditPrizeTable.GetData(id);
            // With no row for id, portId keeps whatever value it already had.
            if (m_Conf != null)
            {
                portId = m_Conf.serverId;
            }
        }
    }
}
