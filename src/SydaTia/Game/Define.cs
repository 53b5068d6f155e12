/*
 * Shared constants: storage keys, long-screen offsets, event names, ad placement names, a mission
 * prefix, drop-coin bounds, a speed-up duration and the exp needed per chapter.
 */
using Ixberex;

namespace SydaTia.Game
{
    public class Define
    { 
        /// <summary>
        /// Key passed to CustomExtensions.CheckIsNewDay by GameData.ResetDailyParams to detect a
        /// new day.
        /// </summary>
        public const string SIGN_DAY_KEY = "Gameplay_StartDate";
        public const string HAS_RETENTION = "retention_flag_day1";

        public const int LONG_SCREEN_OFFSET_TOP = 60;
        public const int LONG_SCREEN_OFFSET_BOTTOM = 15; 

        public  const string START_GAME = "StartGaming";

        public const string BUZZ_STATE = "Buzz_State";
        public const string SHAKE_STATE = "Shake_State";
        //调用第三方SDK的分享api
        public const string EVT_SHARE = "ShareGameLink";

        public const string SINGLE_TABLE = "SingleTable";

        //激励广告
        public const string AD_PLACEMENT_REWARD = "MainReward";
        //插屏广告
        public const string AD_PLACEMENT_INTER = "MainInter";
        //结算界面,即下一关界面
        public const string AD_PLACEMENT_LEVEL_MIXVIEW = "LevelMixView";
        //主界面入口
        public const string AD_PLACEMENT_INFO_MIXVIEW = "InfoMixView";
        //失败界面
        public const string AD_PLACEMENT_FAIL_MIXVIEW = "FailMixView";
        //红包关出口
        public const string AD_PLACEMENT_RED_MIXVIEW = "RedMixView";
        //伪红包关出口
        public const string AD_PLACEMENT_FAKE_RED_MIXVIEW = "FakeRedMixView";
        //伪结算出口
        public const string AD_PLACEMENT_FAKE_LEVEL_MIXVIEW = "FakeLevelMixView";
        //活动界面
        public const string AD_PLACEMENT_ACT_MIXVIEW = "ActMixView";
        //红包界面
        public const string AD_PLACEMENT_RED_PACK_MIXVIEW = "RedPackMixView";
        //日常领取框
        public const string AD_PLACEMENT_DAILY_MIXVIEW = "DailyMixView";
        
        
        /// <summary>
        /// Prefix for mission ids.
        /// </summary>
        public const string MISSION_NEWCAR = "newcar_";
        public const int MIN_DROP_COIN = 20;
        public const int MAX_DROP_COIN = 40;

        /// <summary>
        /// 4 * 60 = 240 seconds.
        /// </summary>
        public const int PLANT_SPEEDUP_SEC = 4*60;

        /// <summary>
        /// Exp needed per chapter. GamingData.AddExp moves to the next chapter at this value and
        /// carries the remainder over.
        /// </summary>
        public const int LEVEL_EXP = 2500;
    }
}
