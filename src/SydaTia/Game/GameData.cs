/*
 * Top-level save data: a token balance, days played, max level, last play time, a serial counter,
 * nested GamingData, saved balls, a red-pack count, a stamp-wheel value and sound and vibration
 * flags. Large values are stored as strings, with private typed copies. InitWithEmptyData and
 * OnDataLoadFinish rebuild those copies, and AddGameTokenCount and SetStampWheel keep each pair in
 * step. Every mutator calls SetDataDirty.
 */
using Ixberex;
using System.Collections.Generic;
    
namespace SydaTia.Game
{
    public class GameData : IDataClass
    {  
        /// <summary>
        /// The token balance is saved as a decimal string; m_GameToken is the BigInteger copy used
        /// at runtime.
        /// </summary>
        public string strGameToken = "5000";
        private BigInteger m_GameToken;
        public EInt playedDays = 0;
        public EInt maxLevel = 1;
        public string lastPlayTimeString = "0";
        public int serilizeNo = 1000;

        public GamingData gamingData;
        public List<BallData> lstBall;
        public int redPackCount = 0;
        public string stampWheelActiveStr = "0";
        private long stampWheelActiveLong = 0;
        public bool volumeFlag = true;
        public bool vibrateFlag = true;
        /// <summary>
        /// One flag drives both sound and music in AudioMgr.
        /// </summary>
        public bool musicState
        {
            get { return volumeFlag; }
            set
            {
                volumeFlag = value;
                TMonoSingleton<AudioMgr>.S.isSoundEnable = volumeFlag;
                TMonoSingleton<AudioMgr>.S.isMusicEnable = volumeFlag;
                SetDataDirty();
            }
        }      
        public bool VibrateState
        {
            get { return vibrateFlag; }
            set
            {
                vibrateFlag = value;
                SetDataDirty();
            }
        }

        public int RedPackCount
        {
            get { return redPackCount;}
            set
            {
                redPackCount = value;
                SetDataDirty();
            }
        }

        /// <summary>
        /// Static shortcut to the loaded instance.
        /// </summary>
        public static GameData data => DataClassHandler<GameData>.data;

        public GameData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }

        public override void InitWithEmptyData()
        {
            Log.w("InitWithEmptyData");
            // Parses the string, so a reset balance starts at its value.
            m_GameToken = new BigInteger(strGameToken);
            lstBall = new List<BallData>();
            gamingData = new GamingData();
            gamingData.InitWithEmptyData();
        }

        public override void OnDataLoadFinish()
        {
            m_GameToken = new BigInteger(strGameToken);
            // Fills in any parts missing from the loaded data.
            if (lstBall == null)
            {
                lstBall = new List<BallData>();
            }

            // A serial counter of 0 is treated as unset and restarted at 1000.
            if (serilizeNo == 0)
            {
                serilizeNo = 1000;
            }
            if (gamingData == null)
            {
                gamingData = new GamingData();
                gamingData.InitWithEmptyData();
            }
            // Runs after the null check above, so gamingData exists when the daily counters are
            // cleared.
            ResetDailyParams();

            // The stored string must be a valid long, or long.Parse throws.
            stampWheelActiveLong = long.Parse(stampWheelActiveStr);
            // Assigning through the setter pushes the loaded flag to AudioMgr.
            musicState = volumeFlag;
        }

        public void ResetData()
        {
            // The token string is reset first so InitWithEmptyData parses the default balance.
            strGameToken = "5000";
            InitWithEmptyData();
        }
        
        public void ResetDailyParams()
        {
            // On a new day, clears daily level passes, combos and the red-pack count.
            if (CustomExtensions.CheckIsNewDay(Define.SIGN_DAY_KEY) > 0)
            {
                gamingData.ClearDailyLevelPassCount();
                gamingData.ClearComboTimes();
                redPackCount = 0;
                SetDataDirty();
            } 
        }

        public void AddGameTokenCount(BigInteger count)
        {
            // Updates both the BigInteger and its string form so they stay in step.
            m_GameToken += count;
            strGameToken = m_GameToken.ToString();
            SetDataDirty();
        }

        public BigInteger GetGameTokenCount()
        {
            return m_GameToken;
        }

        public float GetRMBByGameToken()
        { 
            // Goes through Int64, divided by today's ratio from the credit data; for example, 5000
            // tokens at a ratio of 10000 gives 0.5.
            return (float)Helper.String2Int64(m_GameToken.ToString()) / DataClassHandler<CreditLocalData>.data.withdrawData.todayRatio;
        }

        public bool AddMaxLevel()
        {
            return false;
        }

        public void SetMaxLevel(int lvl)
        {
            // Marks the data dirty only when the value actually changes.
            if (lvl != maxLevel)
            {
                maxLevel = lvl;
                SetDataDirty();
            }
        }

        public void SetLastPlayTime(string time)
        {
            // Only a later time (a larger number) replaces the stored one.
            if (long.Parse(time) > long.Parse(lastPlayTimeString))
            {
                lastPlayTimeString = time;
                SetDataDirty();
            }
        }

        public void SaveBallInScene(List<BallBase> lst)
        {
            // The list is rebuilt from scratch in the order given; each BallData.UpdatePos marks
            // the data dirty.
            lstBall.Clear();
            lst.ForEach(b =>
            {
                var ballData = new BallData();
                
                ballData.UpdatePos(b);
                lstBall.Add(ballData);
            });
        }

        public int AddSerNo()
        {
            // Pre-increment: from 1000, the first call returns 1001.
            serilizeNo++;
            SetDataDirty();
            return serilizeNo;
        }

        public void SetStampWheel(long times)
        {
            stampWheelActiveLong = times;
            stampWheelActiveStr = times.ToString();
            SetDataDirty();
        }

        public long GetStampWheel()
        {
            return stampWheelActiveLong;
        }
    }
}
