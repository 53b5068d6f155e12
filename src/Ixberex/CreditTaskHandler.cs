/*
 * Counts progress for one credit task. RegisterHandler stores the recorder and subscribes to the
 * shared task-trigger event, and UnRegisterHandler unsubscribes. Each trigger whose first argument
 * matches the recorder's task type adds to its count and rebroadcasts the recorder as checked. The
 * play-time subclass also starts a repeating one-minute timer that raises such a trigger itself
 * until the task completes.
 */
using UnityEngine;
using Ixberex;
using SydaTia.Game;

namespace Ixberex {
    /// <summary>
    /// 积分任务处理器
    /// </summary>
    public class CreditTaskHandler {

        // 记录
        protected CreditTaskRecorder m_Recorder;

        // 注册事件
        protected virtual void RegisterEvent() {
            TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
        }

        // 反注册事件
        protected virtual void UnRegisterEvent() {
            TSingleton<EventSystem>.S.UnRegister(CreditEventID.OnCreditTaskTrigger, OnEventTrigger);
        }

        // 初始加载数据
        protected virtual void LoadCurrentNum() { 
            
        }

        protected virtual void OnEventTrigger(int key, params object[] args) {
            if(args != null && args.Length > 0) {
                // Types are compared by their string form, so a sender may pass either the enum
                // value or its name.
                if(args[0].ToString() == m_Recorder.GetTaskType().ToString()) {
                    if(args.Length > 2) {
                        // A third argument filters by parameter: it must equal the recorder's
                        // parameter unless that parameter is empty.
                        if(!string.IsNullOrEmpty(m_Recorder.GetTaskTypeParam()) && m_Recorder.GetTaskTypeParam() != args[2].ToString()) {
                            return;
                        }
                    }
                    int num = 1;
                    if(args.Length > 1) {
                        // The second argument is the increment; for example, args (type, "3") adds
                        // 3. Without it the step is 1, and a non-numeric value makes int.Parse
                        // throw.
                        num = int.Parse(args[1].ToString());
                    }
                    m_Recorder.AddCurrent(num);

                    TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskChecked, m_Recorder);
                }
            }
        }

        // 注册
        public void RegisterHandler(CreditTaskRecorder r) {
            this.m_Recorder = r;
            this.RegisterEvent();
        }

        // 反注册
        public void UnRegisterHandler() {
            this.UnRegisterEvent();
        }
    }

    public class CreditTaskHandler_CheckPlayTime : CreditTaskHandler {

        private int m_PlayTimer = -1;

        protected override void RegisterEvent() {
            base.RegisterEvent();
            CleanTimer();
            m_PlayTimer = TMonoSingleton<Timer>.S.Post2Really(OnTimerOneMinute, 60f, -1);
        }
        protected override void OnEventTrigger(int key, params object[] args) {
            base.OnEventTrigger(key, args);
        }
        protected override void UnRegisterEvent() {
            base.UnRegisterEvent();
            CleanTimer();
        }

        private void CleanTimer() {
            // Only positive ids count as live timers; -1 means none is running.
            if(m_PlayTimer > 0) { 
                TMonoSingleton<Timer>.S.Cancel(m_PlayTimer);
                m_PlayTimer = -1;
            }
        }

        private void OnTimerOneMinute(int count) {
            // Cancels the timer once the recorder reports completion, so no further minutes are
            // counted.
            if(m_Recorder.completed) {
                CleanTimer();
                return;
            }
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckPlayTime);
        }
    }
}
