using Ixberex;

namespace SydaTia.Game
{
    /// <summary>
    /// Progress for the current run: score and best score, chapter and the exp toward the next
    /// chapter, any-ball and force-ball chances, and daily counters. Mutators mark the data dirty,
    /// and most also send an EventSystem event.
    /// </summary>
    public class GamingData: IDataClass 
    {
        public int score = 0;
        public int anyBallChance = 0;
        public int forceBallChance = 0;
        public int chapter = 1;
        public int bestScore = 0;
        public int progressScore = 0;

        public int dailyLevelPassCount = 0;
        public int dailyComboTimes = 0;
        
        public GamingData()
        {
            SetDirtyRecorder(PlayerInfoMgr.dataDirtyRecorder);
        }
        
        public override void InitWithEmptyData()
        {
            score = 0;
            // New data starts with one chance of each special ball.
            anyBallChance = 1;
            forceBallChance = 1;
            progressScore = 0;
            chapter = 1;
            bestScore = 0;
        }

        public override void OnDataLoadFinish()
        {
        }

        public bool AddAnyBallChance(int count)
        {
            // A negative count spends chances only if enough remain. For example, 1 chance with -1
            // leaves 0 and returns true, while -2 returns false and changes nothing. A zero or
            // positive count always adds and returns true.
            if (count < 0)
            {
                if (anyBallChance >= -count)
                {
                    anyBallChance += count;
                    SetDataDirty();
                    TSingleton<EventSystem>.S.Send(EventID.OnUseAnyBall);
                    return true;
                }
            }
            else
            {
                anyBallChance += count;
                SetDataDirty();    
                TSingleton<EventSystem>.S.Send(EventID.OnUseAnyBall);
                return true;
            }
            return false;
        }

        public bool AddForceBallChance(int count)
        {
            // Same rule as AddAnyBallChance, applied to forceBallChance.
            if (count < 0)
            {
                if (forceBallChance >= -count)
                {
                    forceBallChance += count;
                    SetDataDirty();
                    TSingleton<EventSystem>.S.Send(EventID.OnUseForceBall);
                    return true;
                }
            }
            else
            {
                forceBallChance += count;
                SetDataDirty();
                TSingleton<EventSystem>.S.Send(EventID.OnUseForceBall);
                return true;
            }
            return false;
        }

        public void AddScore(int sc)
        {
            score += sc;
            if (score > bestScore)
            {
                // The best score follows the current score upward; ClearScore does not lower it.
                bestScore = score;
            }
            TSingleton<EventSystem>.S.Send(EventID.OnScoreChange);
            SetDataDirty();
        }

        public void AddExp(int exp)
        {
            // A negative exp is ignored.
            if (exp < 0)
            {
                return;
            }

            // For example, progress 2400 plus exp 300 reaches 2500: the chapter rises and the
            // leftover 200 is added again. A gain that spans several thresholds raises the chapter
            // once per recursion.
            if (progressScore + exp >= Define.LEVEL_EXP)
            {
                chapter++;
                
                TSingleton<EventSystem>.S.Send(CreditEventID.OnCreditTaskTrigger, CreditTaskType.CheckLevelUpTimes);

                // Logs the unlock for chapters below 10 and for every multiple of 10; for example,
                // 9 and 20 are logged but 11 is not.
                if (chapter <10)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_stage_unlock",chapter.ToString());
                }
                if(chapter%10 == 0)
                {
                    TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("w_stage_unlock",chapter.ToString());
                }
                dailyLevelPassCount++;
                
               
                TSingleton<EventSystem>.S.Send(EventID.OnLevelUp);
                
                int tempExp = progressScore + exp - Define.LEVEL_EXP;
                // Progress is zeroed before the recursive call so the leftover counts from zero.
                progressScore = 0;
                SetDataDirty();
                AddExp(tempExp);
            }
            else
            {
                progressScore += exp;
            }
            
          
            // Runs at every recursion level, so a gain that crosses a threshold sends OnExpChange
            // more than once.
            TSingleton<EventSystem>.S.Send(EventID.OnExpChange);
            SetDataDirty();
        }

        public void ClearScore()
        {
            score = 0;
            TSingleton<EventSystem>.S.Send(EventID.OnScoreChange);
            SetDataDirty();
        }

        public void ClearProgress()
        {
            progressScore = 0;
            SetDataDirty();
            TSingleton<EventSystem>.S.Send(EventID.OnExpChange);
        }
        
        /// <summary>
        /// Called by GameData.ResetDailyParams on a new day.
        /// </summary>
        public void ClearDailyLevelPassCount()
        {
            dailyLevelPassCount = 0;
            SetDataDirty();
        }
        
        public void AddComboTimes()
        {
            dailyComboTimes++;
            SetDataDirty();
        }
        
        public void ClearComboTimes()
        {
            dailyComboTimes = 0;
            SetDataDirty();
        }
    }
}
