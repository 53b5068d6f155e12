/*
 * Loads saved GameData on construction and turns on auto save. Its static helpers change game
 * tokens by submitting missions to the credit server, and pick randomized coin rewards from reward
 * tables.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	public class PlayerInfoMgr : DataClassHandler<GameData>
	{
		/// <summary>
		/// 获得自定义游戏内道具的事件系统
		/// </summary>
		public static EventSystem itemEventSystem = new EventSystem();

		public static DataDirtyRecorder dataDirtyRecorder = new DataDirtyRecorder();

		public PlayerInfoMgr()
		{
			Load();
			EnableAutoSave();
		}

		/// <summary>
		/// 负数则减少代币（用于领奖、转盘等消耗代币）
		/// </summary>
		/// <param name="count"></param>
		public static bool AddGameToken(BigInteger count)
		{
			// Spending is refused when points plus count would go below zero: with 50 points, a
			// count of -80 returns false and nothing is submitted.
			if (count < 0)
			{
				if (DataClassHandler<CreditLocalData>.data.GetPts()+count < 0)
				{
					return false;
				}
				TSingleton<CreditServerMgr>.S.MissionSubmit("common_mission", 0, BigInteger.ToInt32(count), ProductConfData.ActualType.UseItem);
			}
			else
			{
				TSingleton<CreditServerMgr>.S.MissionSubmit("common_mission", count);
			}
			// The event carries count > 0, so a zero count sends false.
			TSingleton<EventSystem>.S.Send(EventID.OnGasAdd,count>0);
			return true;
		}

		/// <summary>
		/// 每天上限100次，用小后台表数据
		/// </summary>
		public static int GetCoinByTable(CoinScene scene)
		{
			int grantCoin = 0;
			// Below 100 passes today the normal table is used; from 100 on, the low table is used.
			// A scene not listed gives 0.
			if (DataClassHandler<GameData>.data.gamingData.dailyLevelPassCount< 100)
			{
				switch (scene)
				{
					case CoinScene.LevelPass:
						grantCoin = TDCoinsRewardTable.GetTargetConf().level;
						break;
					case CoinScene.CollectCoin:
						grantCoin = TDCoinsRewardTable.GetTargetConf().collect;
						break;
					case CoinScene.Redpag:
						grantCoin = TDCoinsRewardTable.GetTargetConf().combo;
						break;
					case CoinScene.WheelRedPag:
						grantCoin = TDCoinsRewardTable.GetTargetConf().wheel;
						break;
				}
			}
			else
			{
				switch (scene)
				{
					case CoinScene.LevelPass:
						grantCoin = TDCoinsRewardLowTable.GetTargetConf().level;
						break;
					case CoinScene.CollectCoin:
						grantCoin = TDCoinsRewardLowTable.GetTargetConf().collect;
						break;
					case CoinScene.Redpag:
						grantCoin = TDCoinsRewardLowTable.GetTargetConf().combo;
						break;
					case CoinScene.WheelRedPag:
						grantCoin = TDCoinsRewardLowTable.GetTargetConf().wheel;
						break;
				}
			}
			
			// Scales the amount by a random 0.9 to 1 and truncates it: 100 * 0.955 gives 95.
			return (int)(grantCoin * RandomHelper.Range(0.9f, 1f));
		}
	}
}
