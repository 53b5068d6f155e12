/*
 * Base progress record for a credit task: current counts toward goal, completed latches once the
 * goal is met, and rewarded marks a claimed reward. Changes are marked dirty for saving, and a
 * task that is completed but unclaimed raises the red-point event.
 */
using SydaTia.Game;

namespace Ixberex
{
    public class CreditTaskRecorder : DataDirtyHandler
    {
        public int id;
        public string portId = "";

        public int current;
        public int goal;
        public bool completed = false;
        public bool rewarded = false;
        /// <summary>
        /// Stays -1 until UpdatePt sets a value; GetPtNum returns it in this base class.
        /// </summary>
        public int ptNum = -1;

        protected CreditTaskHandler m_Handler;

        public CreditTaskHandler GetHandler()
        {
            return m_Handler;
        }

        public virtual string GetDes()
        {
            return "";
        }

        public virtual int GetPtNum()
        {
            return ptNum;
        }

        public virtual void ResetData()
        {
            rewarded = completed = false;
            current = 0;
            SetDataDirty();
        }

        public virtual float GetCurProgress()
        {
            // Fraction of the goal reached, so 3 of 4 gives 0.75; it is not capped at 1.
            return current * 1.0f / goal;
        }

        public virtual void AddCurrent(int val)
        {
            // An add of zero is ignored and marks nothing dirty. Once completed is set, this
            // method never clears it.
            if (val != 0)
            {
                current += val;
                if (!completed)
                {
                    if (current >= goal)
                        completed = true;
                }

                CheckTaskState();

                SetDataDirty();
            }
        }

        public virtual void Complete()
        {
            current = goal;
            completed = true;
            SetDataDirty();
        }

        /// <summary>
        /// Only completed tasks can be claimed; a successful claim sends the reward-verified event.
        /// </summary>
        public virtual bool GetReward()
        {
            if (!completed)
                return false;

            rewarded = true;

            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardVerified);
            SetDataDirty();

            return true;
        }

        public virtual void RequestReward()
        {
            if (!completed)
                return;

            // The base version only announces the request, with the task's port id.
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRewardGet, portId);
        }

        public virtual void UpdatePt(int pt)
        {
            ptNum = pt;
            SetDataDirty();
        }

        public virtual CreditTaskType GetTaskType()
        {
            return CreditTaskType.None;
        }

        public virtual string GetTaskTypeParam()
        {
            return "";
        }

        public void CheckTaskState()
        {
            if (completed && !rewarded)
            {
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskRedPoint, true);
            }
        }
    }
}
