/*
 * Tracks one daily credit task with several staged goals, each stage with its own point reward
 * from the config. BindConf links a config row and sets the goal for the next unclaimed reward.
 * CheckProgress counts the goals reached and calls UpdateConf, which recomputes goal and completed
 * and registers a task handler while the task is unfinished. RequestReward submits the current
 * stage's points to the server, GetRewards advances the claimed count, and ResetDailyTask clears
 * the counters.
 */
using SydaTia.Game;

namespace Ixberex
{
    public class CreditDailyTaskRecorder : CreditTaskRecorder
    {
        TDCreditTask m_Conf;
        public TDCreditTask GetConf()
        {
            return m_Conf;
        }

        //当前总共有多少个奖励
        public int allProgress;
        //现在到了第几个任务
        public int nowProgress;
        //现在领取到第几个奖励
        public int rewardGetCount;
        public bool allComplete = false;

        public override string GetDes()
        {
            return m_Conf.title;
        }

        public override int GetPtNum()
        {
            // Returns the points for the next unclaimed stage, or the last stage's points once all
            // are claimed. With three goals, rewardGetCount 1 reads index 1 and rewardGetCount 3
            // reads index 2.
            if (rewardGetCount < allProgress)
                return m_Conf.GetListPt()[rewardGetCount];

            return m_Conf.GetListPt()[allProgress - 1];
        }

        public void CheckProgress()
        {
            if (m_Conf != null)
            {
                for (int i = 0; i < m_Conf.GetListGoal().Count; i++)
                {
                    // Each goal that current has already reached adds one to nowProgress, and
                    // nowProgress is added to here rather than reset.
                    if (current >= m_Conf.GetListGoal()[i])
                    {
                        nowProgress += 1;
                    }
                }

                if (nowProgress >= allProgress)
                {
                    allComplete = true;
                }
                UpdateConf();
                SetDataDirty();
            }
        }

        public void GetRewards()
        {
            // With allProgress 3 and rewardGetCount 3 this check returns early, so the claimed
            // count stops at the number of stages.
            if (rewardGetCount > allProgress - 1)
                return;

            rewardGetCount += 1;
            SetDataDirty();
        }

        public override CreditTaskType GetTaskType()
        {
            return m_Conf.handler.GetStringEnum<CreditTaskType>();
        }

        public void BindConf(TDCreditTask conf)
        {
            m_Conf = conf;
            id = conf.id;
            portId = conf.serverId;
            allProgress = m_Conf.GetListGoal().Count;

            if (rewardGetCount < allProgress)
            {
                goal = m_Conf.GetListGoal()[rewardGetCount];
                rewarded = false;
            }
            else
            {
                rewarded = true;
                goal = m_Conf.GetListGoal()[allProgress - 1];
            }

            if (!completed)
                RegisterHandler();
            SetDataDirty();
        }

        public void UpdateConf()
        {
            // When fewer goals are reached than rewards claimed, the task is marked completed and
            // goal is left unchanged.
            if (nowProgress < rewardGetCount)
            {
                //任务完成
                completed = true;
                return;
            }
            if (m_Conf != null)
            {

                if (rewardGetCount < allProgress)
                {
                    goal = m_Conf.GetListGoal()[rewardGetCount];
                    rewarded = false;
                }
                else
                {
                    rewarded = true;
                    goal = m_Conf.GetListGoal()[allProgress - 1];
                }
            }
            completed = current >= goal;
            if (!completed)
                RegisterHandler();
            SetDataDirty();
        }

        /// <summary>
        /// One handler a task for the whole run counts its trigger events; the play-time task's
        /// handler also counts the minutes played.
        /// </summary>
        private void RegisterHandler()
        {
            // Returns early when a handler already exists, so repeated BindConf or UpdateConf
            // calls keep a single handler.
            if (m_Handler != null)
                return;

            m_Handler = GetTaskType() == CreditTaskType.CheckPlayTime ? new CreditTaskHandler_CheckPlayTime() : new CreditTaskHandler();
            m_Handler.RegisterHandler(this);
        }

        public void ResetDailyTask()
        {
            // current, goal and the handler are left as they are; BindConf or UpdateConf sets the
            // goal again.
            allProgress = 0;
            nowProgress = 0;
            allComplete = false;
            rewardGetCount = 0;
            SetDataDirty();
            completed = false;
        }

        public override void RequestReward()
        {
            if (!completed)
                return;

            TSingleton<CreditServerMgr>.S.MissionSubmit(portId, GetPtNum(), 0, 1);
            // The analytics label joins the port id and the claimed count, so port a with two
            // claims gives a_2.
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("dailyTask", string.Format("{0}_{1}", portId, rewardGetCount));
        }
    }
}
