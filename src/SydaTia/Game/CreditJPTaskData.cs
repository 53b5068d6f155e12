/*
 * Task records for the jackpot activity, built from TDCreditJPTaskTable rows: a base task that
 * completes when current reaches goal, an ad-watching variant and an invite variant. A new task
 * runs SetInitValue, then BindConf, then CheckProcess. BindConf fetches the config row,
 * re-evaluates completion and creates a CreditJackpotHandler for unfinished tasks. Rewards take
 * two steps: RequestReward sends OnCreditTaskRewardGet with portId, and GetReward later pays into
 * CreditJackpotData.
 */
using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// 升级手机活动Item数据
    /// </summary>
    public class CreditJPTaskData : DataDirtyHandler
    {
        public int m_Taskid;

        /// <summary>
        /// 当前的值，比如当前拼图的总数量，点击消消乐的次数等等
        /// </summary>
        public int current = 1;

        /// <summary>
        /// 任务目标值
        /// </summary>
        public int goal;
        public string portId;
        /// <summary>
        /// 是否完成任务
        /// </summary>
        public bool completed;

        public bool rewarded;

        public string m_title;
        public string m_Des;
        /// <summary>
        /// 是否有免费机会
        /// </summary>
        public bool hasChance;

        public void UpdateTitle(string tit)
        {
            // The text is read as "title|description"; it needs at least one '|', or the [1] index
            // throws.
            this.m_title = tit.Split('|')[0];
            this.m_Des = tit.Split('|')[1];
            this.SetDataDirty();
        }

        public void UpdateDes(string des)
        {
            // The order here is reversed, with the description first and the title second. With
            // fewer than two parts both stay unchanged, but the record is still marked dirty.
            var strArray = des.Split('|');
            if (strArray.Length >= 2)
            {
                m_Des = strArray[0];
                m_title = strArray[1];
            }

            SetDataDirty();
        }

        protected TDCreditJPTask m_Conf;

        protected CreditJackpotHandler m_Handler;

        public CreditJackpotHandler handler
        {
            get { return m_Handler; }
        }

        public virtual void SetInitValue()
        {
            m_Conf = TDCreditJPTaskTable.GetData(m_Taskid);
            // Overwrites goal, title and description from the config row; BindConf does not, so
            // text set by UpdateTitle survives a rebind.
            portId = m_Conf.serverId;
            goal = m_Conf.limitValue;
            m_title = m_Conf.title;
            m_Des = m_Conf.des;
            hasChance = true;
            SetDataDirty();
        }

        /// <summary>
        /// Every call on an unfinished task registers another event listener, and nothing shown
        /// unregisters it. GetCreditJPTaskDatas, SetJPTask and the load path each call BindConf.
        /// </summary>
        public virtual void BindConf()
        {
            m_Conf = TDCreditJPTaskTable.GetData(m_Taskid);
            CheckProcess();
            SetDataDirty();

            //看任务是否需要初始化,未完成任务初始化任务管理控制器
            if (!completed)
            {
                m_Handler = new CreditJackpotHandler();
                m_Handler.RegisterHandler(this);
                //监听任务完成情况，任务
                TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnChecked);
            }
        }

        void OnChecked(int key, params object[] param)
        {
            if (TSingleton<CreditTaskMgr>.S.gameParamValidator != null && TSingleton<CreditTaskMgr>.S.gameParamValidator.GetGameLvl() >= 0)
            {
                // current is replaced by the validator's game level rather than increased; a
                // negative level leaves the task untouched.
                this.current = TSingleton<CreditTaskMgr>.S.gameParamValidator.GetGameLvl();
                CheckProcess();
                SetDataDirty();
            }
        }

     
        public TDCreditJPTask MConf
        {
            get { return this.m_Conf; }
        }

        /// <summary>
        /// 获取任务类型
        /// </summary>
        /// <returns></returns>
        public CreditTaskType GetTaskType()
        {
            // The config's handler string is parsed into the CreditTaskType enum.
            return this.m_Conf.handler.GetStringEnum<CreditTaskType>();
        }

        /// <summary>
        /// 领取手机小人
        /// </summary>
        public void RequestReward()
        {
            if (!completed)
            {
                return;
            }

            // The payout itself happens in GetReward, not here.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardGet, new object[] {portId});
        }

        /// <summary>
        /// 领取手机小人回调
        /// </summary>
        public virtual void GetReward()
        {
            if (completed == false)
            {
                return;
            }

            rewarded = true;
            hasChance = false;
            // limitType 0 gives one draw chance and moves the draw level to limitValue + 1, so a
            // limitValue of 5 gives level 6; any other type gives one phone fragment.
            if (MConf.limitType != 0)
            {
                DataClassHandler<CreditJackpotData>.data.AddPhoneChips(1);
            }
            else
            {
                DataClassHandler<CreditJackpotData>.data.AddDrawnCount(1);
                DataClassHandler<CreditJackpotData>.data.SetCurrentLvlIndex(m_Conf.limitValue + 1);
            }

            SetDataDirty();
        }

        /// <summary>
        ///  检查任务进度
        /// </summary>
        public virtual void CheckProcess()
        {
            int type = m_Conf.limitType;

            // completed only goes from false to true here; lowering current later does not clear
            // it.
            if (current >= goal && !completed)
            {
                completed = true;
            }

            SetDataDirty();
        }

        /// <summary>
        ///  增加current 值
        /// </summary>
        public virtual void AddCurrent(int count)
        {
            current += count;
            CheckProcess();
            SetDataDirty();
        }
    }

    /// <summary>
    /// 看广告任务
    /// </summary>
    public class CreditJPADTaskData : CreditJPTaskData
    {
        public override void BindConf()
        {
            // Unlike the base class, this registers no trigger listener. The handler exists only
            // while views remain: with goal 10 and current 10 there is no handler, and hasChance
            // is false.
            m_Conf = TDCreditJPTaskTable.GetData(m_Taskid);
            CheckProcess();
            SetDataDirty();

            //未完成任务初始化任务管理控制器
            if (goal > current)
            {
                m_Handler = new CreditJackpotHandler();
                m_Handler.RegisterHandler(this);
                hasChance = true;
            }
            else
            {
                hasChance = false;
            }
        }

        public override void SetInitValue()
        {
            m_Conf = TDCreditJPTaskTable.GetData(m_Taskid);
            // The goal is fixed at 10 views instead of the config's limitValue.
            goal = 10;
            portId = m_Conf.serverId;
            m_title = m_Conf.title;
            m_Des = m_Conf.des;
            hasChance = true;
            SetDataDirty();
        }

        public override void GetReward()
        {
            // Only a current above goal is refused, so with goal 10 the tenth view still pays.
            if (current > goal)
            {
                TSingleton<FloatMessage>.S.ShowMsg("已到达每日最大上限，明天再来吧");
                hasChance = false;
                return;
            }
            // A task loaded at its cap has no handler, so no wait follows its last view.
            handler?.DoRunTime();
            DataClassHandler<CreditJackpotData>.data.AddDrawnCount(1);
            // Clearing completed and rewarded lets the next view complete the task again.
            completed = false;
            rewarded = false;
      
            this.SetDataDirty();
        }

        public override void AddCurrent(int count)
        {
            // count is ignored, so each call adds exactly one view; completed is set directly
            // because CheckProcess does nothing in this class.
            current++;
            CheckProcess();
            completed = true;
            SetDataDirty();
        }

        public override void CheckProcess()
        {
        }
    }

    public class CreditJPInviteTaskData : CreditJPTaskData
    {
        public override void SetInitValue()
        {
            m_Conf = TDCreditJPTaskTable.GetData(m_Taskid);
            // Because CheckProcess is empty, goal and current do not drive completion;
            // CreditJackpotData.UpdateInviteData sets completed from the server's invite total.
            goal = 10;
            portId = m_Conf.serverId;
            m_title = m_Conf.title;
            m_Des = m_Conf.des;
            hasChance = true;
            SetDataDirty();
        }

        public override void GetReward()
        {
            if (this.completed == false)
            {
                return;
            }

            // The invite reward pays 2 phone fragments. It does not clear hasChance.
            rewarded = true;
            //post邀请奖励领到完成
            DataClassHandler<CreditJackpotData>.data.AddPhoneChips(2);
            SetDataDirty();
        }

        public override void CheckProcess()
        {
        }
    }
}
