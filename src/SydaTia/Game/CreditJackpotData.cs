/*
 * Persists the jackpot activity's state: phone and coin-bag fragment balances, draw chances, task,
 * prize and wheel-item records, and the end time of the current round. After a load,
 * OnDataLoadFinish creates records for table rows that have none, rebuilds the wheel items and
 * checks whether the round has expired. The lists, plus the single ad and invite task fields, are
 * the stored form; the id-keyed maps are rebuilt from them when absent, and each child is attached
 * to this object's dirty recorder. A round ends on the 15th or at month end, and a full day after
 * that end the fragments and the used-draw count are cleared. The egg-breaking panel also lives
 * here: it plays an ad, animates a hammer and submits the "egg" mission.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class CreditJackpotData : IDataClass
    {
        #region 碎片

        // 碎片数
        // 鸡蛋获得的是superPhoneChip
        public double m_SuperPhoneChip;
        // 主界面获得phoneChip
        public double m_PhoneChip;
        /// <summary>
        /// 总手机碎片,默认界面显示数值
        /// </summary>
        public double m_TotalPhoneChip;
        // 金币礼包碎片
        public double m_TotalCoinsChip;
        /// <summary>
        /// 抽奖次数
        /// </summary>
        public int m_DrawCount;
        //当前已经抽奖的次数
        public int m_CurrentDrawnCount;
        // 当前红包抽奖处于的档位
        public int m_CurrentLvlDrawIndex;

        #endregion

        #region    升级手机任务

        /// <summary>
        /// Holds base-type tasks only; the ad and invite tasks live in m_ADTask and
        /// m_CreditInviteList and appear in the map, not in this list.
        /// </summary>
        public List<CreditJPTaskData> m_CreditJPTaskDataList;
        /// <summary>
        /// key为配置的任务id
        /// </summary>
        private Dictionary<int, CreditJPTaskData> m_CreditJPTaskDataMap;
        public List<CreditJPPrizeData> m_CreditJPPrizeDataList;
        private Dictionary<int, CreditJPPrizeData> m_CreditJPPrizeDataMap;

        /// <summary>
        /// Number of draw chances that ResetData restores.
        /// </summary>
        public int drawDailySupply = 8;

        #endregion

        #region 抽奖转盘

        public List<CreditDrawItemData> m_CreditDrawItemDataList;
        /// <summary>
        /// Holds the same objects as m_CreditDrawItemDataList, keyed by item id; InitDrawItemDatas
        /// clears and refills it.
        /// </summary>
        private Dictionary<int, CreditDrawItemData> m_CreditDrawItemDataMap;

        #endregion

        #region ActType任务相关


        public CreditJPInviteTaskData m_CreditInviteList;
        #endregion

        #region TaskData

        public CreditJPADTaskData m_ADTask;
        #endregion
        /// <summary>
        /// Round end as a timestamp string; empty data starts it at "0", and CheckNewRound replaces
        /// any value shorter than 13 characters.
        /// </summary>
        public string m_curRoundOverTimeStamp;

        /*憋红包渠道休闲数据*/        
        public int m_HvEnterDraw_Main;
        public int m_HvEnterDraw_Lv4Panel;
        public int m_HvShow_Lv4Panel;

        /// <summary>
        /// data and Instance both return the object held by DataClassHandler.
        /// </summary>
        public static CreditJackpotData data => DataClassHandler<CreditJackpotData>.data;
        public static CreditJackpotData Instance => DataClassHandler<CreditJackpotData>.data;

        public CreditJackpotData()
        {
            // Dirty marks from this object and its children go to the recorder owned by
            // CreditJPInfoMgr.
            SetDirtyRecorder(CreditJPInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            m_CreditJPTaskDataList = new List<CreditJPTaskData>();
            m_CreditJPTaskDataMap = new Dictionary<int, CreditJPTaskData>();
            m_CreditJPPrizeDataList = new List<CreditJPPrizeData>();
            m_CreditJPPrizeDataMap = new Dictionary<int, CreditJPPrizeData>();
         
            m_CurrentLvlDrawIndex = 15;
            m_CreditDrawItemDataList = new List<CreditDrawItemData>();
            m_CreditDrawItemDataMap = new Dictionary<int, CreditDrawItemData>();
            m_curRoundOverTimeStamp = "0";
        }

        public override void OnDataLoadFinish()
        {
            // Each task row gets a record unless one with its id already exists; prize rows follow
            // the same pattern.
            TDCreditJPTaskTable.dataList.ForEach(p =>
            {
                this.SetUpgradeItemData(p);
               
            });
      
            TDCreditPrizeTable.dataList.ForEach(p =>
            {
                this.SetJPPrizeData(p.id);
            });

            //抽奖转盘
            InitDrawItemDatas();
            //检查新回合数据
            CheckNewRound();
        }

        public void ResetData()
        {
            // Sets the draw chances to drawDailySupply instead of adding to them, so 3 left with a
            // supply of 8 gives 8; the ad view counter restarts from zero.
            m_DrawCount = drawDailySupply;
            m_ADTask.current = 0;
            // A task that was at its cap at load got no handler then; it gets one now.
            if (m_ADTask.handler == null)
            {
                m_ADTask.BindConf();
            }
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditDrawCountUpdate);
        }

        public void SetDailySupply(int count)
        {
            this.drawDailySupply = count;
            SetDataDirty();
        }

        #region 碎片活动功能

        public Dictionary<int, CreditJPTaskData> GetCreditJPTaskDatas()
        {
            if (m_CreditJPTaskDataMap == null)
            {
                // The second null check inside the lock stops two threads from both building the
                // map.
                lock (s_lock)
                {
                    if (m_CreditJPTaskDataMap != null)
                    {
                        return m_CreditJPTaskDataMap;
                    }

                    m_CreditJPTaskDataMap = new Dictionary<int, CreditJPTaskData>();
                    if (m_CreditJPTaskDataList == null)
                    {
                        m_CreditJPTaskDataList = new List<CreditJPTaskData>();
                    }

                    m_CreditJPTaskDataList.ForEach(data =>
                    {
                        data.SetDirtyRecorder(m_Recorder);
                        m_CreditJPTaskDataMap.Add(data.m_Taskid, data);
                        data.BindConf();
                        data.CheckProcess();
                    });
                    
                    
                    // The invite and ad tasks are added from their own fields after the list, so
                    // both fields must be set before the map is first built.
                    m_CreditInviteList.SetDirtyRecorder(this.m_Recorder);
                    m_CreditJPTaskDataMap.Add(m_CreditInviteList.m_Taskid, m_CreditInviteList);
                    m_CreditInviteList.BindConf();
                    m_CreditInviteList.CheckProcess();
                    
                    m_ADTask.SetDirtyRecorder(this.m_Recorder);
                    m_CreditJPTaskDataMap.Add(m_ADTask.m_Taskid, m_ADTask);
                    m_ADTask.BindConf();
                    m_ADTask.CheckProcess();
                    
                    this.SetDataDirty();
                }
            }
    

            return m_CreditJPTaskDataMap;
        }

        public void SetUpgradeItemData(TDCreditJPTask task)
        {
            // GetCreditJPTaskDatas builds the map on first use, so this check also covers records
            // restored from a save.
            if (!GetCreditJPTaskDatas().ContainsKey(task.id))
            {
                if (string.IsNullOrEmpty(task.data))
                {
                    Log.e("Not Find Handler Class:" + task.id);
                }

                // task.data names the record class; Type.GetType resolves it, and
                // CreateInstance(type, true) also accepts a non-public constructor.
                Type type = Type.GetType(task.data);
 

                if (type == null)
                {
                    Log.e("Not Find Handler Class:" + task.data);
                }

                var obj = Activator.CreateInstance(type, true);
                // limitType picks the slot. 0 and unlisted types go to the task list, ContinueTime
                // becomes the ad task and 2 becomes the invite task, replacing whatever those
                // fields held.
                if (task.limitType == 0)
                {
                    CreditJPTaskData modelData = obj as CreditJPTaskData;
                    SetJPTask(modelData, task.id);
                }else if (task.limitType == LimitTypes.ContinueTime)
                {
                    m_ADTask = obj as CreditJPADTaskData;
                    // The static type of m_ADTask selects the SetJPTask overload that adds to the
                    // map but not to the list; the invite branch works the same way.
                    SetJPTask(m_ADTask, task.id);
                }else if (task.limitType == 2)
                {
                    m_CreditInviteList = obj as CreditJPInviteTaskData;
                    SetJPTask(m_CreditInviteList, task.id);
       
                }
                else
                {
                    CreditJPTaskData modelData = obj as CreditJPTaskData;
                    SetJPTask(modelData, task.id);
                }
                
                SetDataDirty();
            }
        }

        private void SetJPTask(CreditJPTaskData data, int id)
        {
            data.SetDirtyRecorder(m_Recorder);
            data.m_Taskid = id;
            // The order matters: SetInitValue reads the config and sets goal before BindConf and
            // CheckProcess judge completion.
            data.SetInitValue();
            data.BindConf();
            data.CheckProcess();
            data.SetDataDirty();
            this.m_CreditJPTaskDataList.Add(data);
            this.m_CreditJPTaskDataMap.Add(id, data);
            
        }
        private void SetJPTask(CreditJPADTaskData data, int id)
        {
            data.SetDirtyRecorder(m_Recorder);
            data.m_Taskid = id;
            data.SetInitValue();
            data.BindConf();
            data.CheckProcess();
            data.SetDataDirty();
            this.m_CreditJPTaskDataMap.Add(id, data);
            
        }
        private void SetJPTask(CreditJPInviteTaskData data, int id)
        {
            data.SetDirtyRecorder(m_Recorder);
            data.m_Taskid = id;
            data.SetInitValue();
            data.BindConf();
            data.CheckProcess();
            data.SetDataDirty();
            this.m_CreditJPTaskDataMap.Add(id, data);
            
        }

        public Dictionary<int, CreditJPPrizeData> GetCreditJPPrizeDatas()
        {
            if (m_CreditJPPrizeDataMap == null)
            {

                // Unlike the task map, this rebuild takes no lock.
                m_CreditJPPrizeDataMap = new Dictionary<int, CreditJPPrizeData>();
                    if (m_CreditJPPrizeDataList == null)
                {
                    m_CreditJPPrizeDataList = new List<CreditJPPrizeData>();
                }

                m_CreditJPPrizeDataList.ForEach(data =>
                {
                    data.SetDirtyRecorder(m_Recorder);
                    m_CreditJPPrizeDataMap.Add(data.id, data);
                     data.BindConf();
                });
               
            }

            return m_CreditJPPrizeDataMap;
        }

        public void SetJPPrizeData(int id)
        {
            if (!GetCreditJPPrizeDatas().ContainsKey(id))
            {
                CreditJPPrizeData data = new CreditJPPrizeData();
                data.SetDirtyRecorder(m_Recorder);
                data.id = id;
                data.BindConf();
                data.SetDataDirty();
                this.m_CreditJPPrizeDataList.Add(data);
                this.m_CreditJPPrizeDataMap.Add(id, data);
                this.SetDataDirty();
            }


        }

        #endregion
        

        /// <summary>
        /// 重置抽奖面板,初始化所有数据
        /// </summary>
        void InitDrawItemDatas()
        {
            if (m_CreditDrawItemDataMap == null)
            {
                m_CreditDrawItemDataMap = new Dictionary<int, CreditDrawItemData>();
            }

            if (m_CreditDrawItemDataList == null)
            {
                m_CreditDrawItemDataList = new List<CreditDrawItemData>();
            }

            // The map is cleared and refilled on every call, so the list and the map agree
            // afterwards.
            m_CreditDrawItemDataMap.Clear();
            // An empty list means a fresh start: each table row of the four phone and TV fragment
            // types gets a new record with zero wins, and rows of other types are skipped.
            if (m_CreditDrawItemDataList.Count == 0)
            {
                //从表里初始化
                for (int i = 0; i < TDCreditJackpotItemTable.count; i++)
                {
                    TDCreditJackpotItem item = TDCreditJackpotItemTable.dataList[i];
                    if (item.type != PropertyType.IphonePiece.ToString()   &&
                        item.type != PropertyType.IphoneSuperPiece.ToString() &&
                        item.type != PropertyType.TvPiece.ToString() &&
                        item.type != PropertyType.TvSuperPiece.ToString())
                    {
                        continue;
                    }

                    CreditDrawItemData data = new CreditDrawItemData();
                    data.SetDirtyRecorder(m_Recorder);
                    data.id = item.id;
                    data.BindConf();
                    data.ResetData();
                    data.SetDataDirty();
                    this.m_CreditDrawItemDataList.Add(data);
                    this.m_CreditDrawItemDataMap.Add(data.id, data);
                    this.SetDataDirty();
                }
            }
            else
            {
                // Saved records are indexed first, then table rows with no record are added, so
                // rows added to the table later appear without losing saved counts.
                for (int i = 0; i < m_CreditDrawItemDataList.Count; i++)
                {
                    m_CreditDrawItemDataMap.Add(m_CreditDrawItemDataList[i].id,m_CreditDrawItemDataList[i]);
                }
                //存在且已经有了一些存储下来的数据
                TDCreditJackpotItemTable.dataList.ForEach(p =>
                {
                    if (m_CreditDrawItemDataMap.ContainsKey(p.id))
                    {
                        return;
                    }

                    if (p.type != PropertyType.IphonePiece.ToString()   &&
                        p.type != PropertyType.IphoneSuperPiece.ToString() &&
                        p.type != PropertyType.TvPiece.ToString() &&
                        p.type != PropertyType.TvSuperPiece.ToString())
                    {
                        return;
                    }

                    CreditDrawItemData data = new CreditDrawItemData();
                    data.SetDirtyRecorder(m_Recorder);
                    data.id = p.id;
                    data.BindConf();
                    data.ResetData();
                    data.SetDataDirty();
                    this.m_CreditDrawItemDataList.Add(data);
                    this.m_CreditDrawItemDataMap.Add(data.id, data);
                    this.SetDataDirty();
                });
            }
        }

        public Dictionary<int, CreditDrawItemData> GetDrawItemData()
        {
            if (this.m_CreditDrawItemDataMap == null)
            {
                // The map is rebuilt when it is null or empty.
                InitDrawItemDatas();
            }
            else if (this.m_CreditDrawItemDataMap.Count == 0)
            {
                InitDrawItemDatas();
            }

            return this.m_CreditDrawItemDataMap;
        }

        public CreditDrawItemData GetSingleDrawItemData(int key)
        {
            // Returns null for an id with no record, including items of types that
            // InitDrawItemDatas skips.
            if (GetDrawItemData().ContainsKey(key))
            {
                return GetDrawItemData()[key];
            }

            return null;
        }

        public void AddPhoneChips(double count)
        {
            // The combined phone fragments stop at the 10 that the phone prize takes.
            if (m_TotalPhoneChip + count > 10)
            {
                Log.e("手机碎片已经是最大可领取值了，不可再添加");
                return;
            }

            // Refusals are whole, not clamped: a total of 9.5 plus 1 is rejected by the cap, and a
            // total of 3 minus 4 is rejected here; both only log and change nothing.
            if (count < 0 && m_TotalPhoneChip + count < 0)
            {
                Log.e("碎片数量不足");
                return;
            }
            m_PhoneChip += count;
            m_TotalPhoneChip = this.m_PhoneChip + this.m_SuperPhoneChip;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }

        public void AddSuperPhoneChips(double count)
        {
            // This uses the same cap as AddPhoneChips, because both kinds add to one total.
            if (m_TotalPhoneChip + count > 10)
            {
                Log.e("手机碎片已经是最大可领取值了，不可再添加");
                return;
            }
            if (count < 0 && m_TotalPhoneChip + count < 0)
            {
                Log.e("碎片数量不足");
                return;
            }

            m_SuperPhoneChip += count;
            m_TotalPhoneChip = this.m_PhoneChip + this.m_SuperPhoneChip;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }

        public void AddDrawnCount(int count)
        {
            // There is no upper bound; chances simply accumulate.
            m_DrawCount += count;
            Log.e("AddDrawnCount:{0}", count);
            TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditDrawCountUpdate);
            SetDataDirty();
        }

        // 消耗掉一次抽奖机会
        public void UserDrawn()
        {
            // Moves one chance from the remaining count to the used count.
            m_DrawCount--;
            m_CurrentDrawnCount++;
            SetDataDirty();
        }

        public void SubCurrentDrawCount()
        {
            // Floors the used count at zero, so 0 goes to -1 and back to 0.
            m_CurrentDrawnCount--;
            if (m_CurrentDrawnCount < 0)
            {
                //清空记录，
                m_CurrentDrawnCount = 0;
            }

            SetDataDirty();
        }

        // 清空小人碎片
        public void ClearPiece()
        {
            // Sets the balances directly instead of going through the Add checks, and zeroes each
            // wheel item's win count; the remaining draw chances are untouched.
            m_SuperPhoneChip = 0;
            m_PhoneChip = 0; 
            m_TotalPhoneChip = 0;
            m_TotalCoinsChip = 0;
            for (int i = 0; i < m_CreditDrawItemDataList.Count; i++)
            {
                m_CreditDrawItemDataList[i].ResetData();
                m_CreditDrawItemDataList[i].SetDataDirty();
            }

            foreach (KeyValuePair<int, CreditDrawItemData> keyValuePair in m_CreditDrawItemDataMap)
            {
                keyValuePair.Value.ResetData();
            }
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
            SetDataDirty();
        }

        public void ClearDrawCount()
        {
            m_CurrentDrawnCount = 0;
            SetDataDirty();
        }

        //金豆礼包碎片处理逻辑
        public void AddCoinBagPiece(double _addCount)
        {
            // A withdrawal larger than the balance is refused; one that leaves exactly zero is not.
            if (_addCount < 0 && m_TotalCoinsChip + _addCount < 0)
            {
                Log.e("金豆礼包碎片不足");
                return;
            }

            m_TotalCoinsChip += _addCount;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(CreditEventID.OnActValueChanged);
        }

        public void SetCurrentLvlIndex(int cindex)
        {
            m_CurrentLvlDrawIndex = cindex;
            SetDataDirty();
        }

        // 更新邀请数据
        public void UpdateInviteData(CreditHttpPortData.Get_Invitation_Record.DataReceive data)
        {
            if (m_CreditInviteList != null)
            {
                // Sets completed in both directions, so a total of 0 clears it, unlike
                // CheckProcess, which only sets it.
                m_CreditInviteList.completed = data.data.total > 0;
            }
        }

        /// <summary>
        /// 设置当前回合的截止时间戳
        /// </summary>
        public void SetTimeStamp()
        {
            string curTimeStamp = CustomExtensions.GetTimeStamp();
            // The end time is computed from the current time.
            m_curRoundOverTimeStamp = GetOverTimeStamp(curTimeStamp, 2);
            SetDataDirty();
        }

        /// <summary>
        /// 获取某时间点所在的回合截止时间
        /// </summary>
        /// <param name="_startTimeStamp"></param>
        /// <returns></returns>
        private string GetOverTimeStamp(string _startTimeStamp)
        {
            DateTime startTime = CustomExtensions.GetTimeFromTimestamp(_startTimeStamp);
            DateTime curOverTime = default(DateTime);
            // A start on day 20 or later ends on the 19th of the month after the current one; an
            // earlier start ends on the 20th of the current month, both at midnight.
            if (startTime.Day >= 20)
            {
                curOverTime = DateTime.Now.AddMonths(1);
                curOverTime = new DateTime(curOverTime.Year, curOverTime.Month, 19);
            }
            else if (startTime.Day < 20)
            {
                curOverTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 20);
            }

            return CustomExtensions.GetTimeStamp(curOverTime) + "000";
        }

        /// <summary>
        /// 自定义周期
        /// </summary>
        /// <param name="_startTimeStamp"></param>
        /// <param name="weekCount"></param>
        /// <returns></returns>
        public string GetOverTimeStamp(string _startTimeStamp, int weekCount)
        {
            DateTime startTime = CustomExtensions.GetTimeFromTimestamp(_startTimeStamp);
            DateTime curOverTime = default(DateTime);
            //15号以后截止到月底，否则截止到本月15号
            if (startTime.Day > 15)
            {
                curOverTime = LastDayOfMonth(startTime);
            }
            else
            {
                curOverTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 15);
            }

            // Three zeros are appended to GetTimeStamp's text, which matches the 13-character
            // minimum that CheckNewRound checks.
            return CustomExtensions.GetTimeStamp(curOverTime) + "000";
        }

        /// <summary>
        /// 取得某月的第一天
        /// </summary> 
        /// <param name="datetime" >要取得月份第一天的时间</param>
        /// <returns></returns>
        private DateTime FirstDayOfMonth(DateTime datetime)
        {
            // Day 17 becomes AddDays(-16), which lands on the 1st at the same time of day.
            return datetime.AddDays(1 - datetime.Day);
        }

        /// <summary>
        /// 取得某月的最后一天
        /// </summary>
        /// <param name="datetime">要取得月份最后一天的时间</param>
        /// <returns></returns>
        private DateTime LastDayOfMonth(DateTime datetime)
        {
            // For the 20th of a 30-day month: back to the 1st, forward one month, back one day,
            // giving the 30th.
            var FirstDay = datetime.AddDays(1 - datetime.Day);
            var NextMonthFirstDay = FirstDay.AddMonths(1);
            return NextMonthFirstDay.AddDays(-1);
        }

        /// <summary>
        /// 检查是否是新回合
        /// </summary>
        /// <returns></returns>
        public bool CheckNewRound()
        {
            if (string.IsNullOrEmpty(this.m_curRoundOverTimeStamp))
            {
                Log.e("IsNullOrEmpty(m_curRoundOverTimeStamp).正常不会走到这里，需要检查m_curRoundOverTimeStamp，暂时处理为重新SetTimeStamp()");
                SetTimeStamp();
            }

            if (this.m_curRoundOverTimeStamp.Length < 13)
            {
                // A stored value shorter than 13 characters is replaced with a fresh end computed
                // from now; nothing is cleared by this step.
                SetTimeStamp();
            }

            var curTimeStamp = CustomExtensions.GetTimeStamp();
            var curOverTimeStamp = long.Parse(GetOverTimeStamp(curTimeStamp, 2));
            var curRoundOverTimeStamp = long.Parse(m_curRoundOverTimeStamp);
            var now = DateTime.Now;
            DateTime lastOverTime = CustomExtensions.GetTimeFromTimestamp(this.m_curRoundOverTimeStamp);
            // TimeSpan.Days counts whole days, so a new round starts only once 24 full hours have
            // passed since the stored end. An end at 00:00 is still the same round at 23:00 and a
            // new one at 00:00 the next day; an end in the future gives a negative span and no
            // change.
            int isChangeDay = now.Subtract(lastOverTime).Days >= 1 ? 1 : 0;
           
            if (isChangeDay != 0)
            {
                // The reset clears fragments and the used-draw count and sets the next end; the
                // remaining draw chances are kept.
                ClearPiece();
                ClearDrawCount();
                SetTimeStamp();
                SetDataDirty();
                Log.i("timeTest111:新回合，清空碎片存档");
                return true;
            }
            else
            {
                return false;
            }

         
        }
        /// <summary>
        /// Static, so all instances share one lock while building the task map.
        /// </summary>
        private static object s_lock = new object();

    }

    public class CreditBreakEggPanel : AbstractPanel
    {
        [SerializeField] private Image m_EggBefore;
        [SerializeField] private Image m_EggAfter;
        [SerializeField] private Image m_ImgHammer;
        [SerializeField] private Image m_ImgStar;
        [SerializeField] private Button m_BtnClose;
        [SerializeField] private Button m_BtnDraw;
        [SerializeField] private Text m_TxtLeft;

        private int m_DrawReward = 0;
        private bool m_Drawing = false;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
            m_BtnDraw.onClick.AddListener(OnClickDraw);
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            OpenDependPanel<EngineUI>(EngineUI.MaskPanel);
            // A timeout and a verified mission both reset the egg and refresh the count, which
            // also releases the m_Drawing guard.
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditRequestTimeout, OnServerCallback);
            this.RegisterEvent<CreditEventID>(CreditEventID.OnCreditMissionVerified, OnServerCallback);
            ResetDraw();
            UpdateDrawInfo(0);
        }

        protected override void OnClose()
        {
            base.OnClose();
        }

        private void OnClickClose()
        {
            if (m_Drawing) return;
            CloseSelfPanel();
        }

        private void OnClickDraw()
        {
            if (m_Drawing) return;
            // Taps are ignored during an animation or when no breaks are left; the count is not
            // lowered here.
            if (DataClassHandler<CreditLocalData>.data.drawData.dailyBreakCount <= 0) return;
            ResetDraw();
            // DoDraw is passed to PlayAd as its callback.
            CustomExtensions.PlayAd("DoDraw", DoDraw, "Reward0", "MainReward");
        }

        private void DoDraw(bool click = false)
        {
            m_Drawing = true;
            // The hammer turns from -30 to 30 degrees over 0.3 seconds, then OnDrawOver continues.
            m_ImgHammer.transform.DOLocalRotate(new Vector3(0, 0, 30), 0.3f).SetEase(Ease.InBack).OnComplete(OnDrawOver);
        }

        private void OnDrawOver()
        {
            // m_Drawing stays true after this, so close and draw stay blocked until a server
            // callback runs ResetDraw.
            if (m_Drawing)
            {
                m_EggAfter.enabled = true;
                m_EggBefore.enabled = false;
                m_ImgStar.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnComplete(() => 
                {
                    // 在这里参与活动
                    TSingleton<CreditServerMgr>.S.MissionSubmit("egg",TSingleton<CreditDrawMgr>.S.GetBreakReward());
                });
                
            }
        }

        private void ResetDraw()
        {
            m_Drawing = false;
            m_EggAfter.enabled = false;
            m_EggBefore.enabled = true;
            // Puts the hammer back at -30 degrees and hides the star by scaling it to zero, the
            // start states that DoDraw and OnDrawOver animate from.
            m_ImgHammer.transform.localEulerAngles = new Vector3(0, 0, -30);
            m_ImgStar.transform.localScale = Vector3.zero;
        }

        private void UpdateDrawInfo(int key, params object[] args)
        {
            // Shows the remaining daily break count, when the panel opens and after each break.
            m_TxtLeft.text = string.Format("剩余{0}次", DataClassHandler<CreditLocalData>.data.drawData.dailyBreakCount);
        }

        private void OnServerCallback(int key, params object[] args)
        {
            ResetDraw();
            UpdateDrawInfo(0);
        }

        public override BackKeyCodeResult OnBackKeyDown()
        {
            // The back key goes through the same guard, so during a draw it is swallowed without
            // closing the panel.
            OnClickClose();
            return BackKeyCodeResult.PROCESS_AND_BLOCK;
        }
    }
}
