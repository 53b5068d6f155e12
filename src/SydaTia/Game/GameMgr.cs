using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
	/// <summary>
	/// Starts the game once the platform login is done: the tables, the saves, the reward and
	/// remote-config servers, the tasks and the drops, then the game's screens.
	/// </summary>
	public class GameMgr : TSingleton<GameMgr>
	{
		private const string INSTALL_TIME_KEY = "game_first_install_time_9999";
		private const string CREDIT_DAY_KEY = "Credit_StartDate";

		public void InitGameMgr()
		{
			InitTables();

			new PlayerInfoMgr();
			new CreditLocalInfoMgr();
			new CreditJPInfoMgr();

			if (!PlayerPrefs.HasKey(INSTALL_TIME_KEY))
			{
				PlayerPrefs.SetString(INSTALL_TIME_KEY, DateTime.Now.ToString("yyyy-MM-dd"));
			}
			// The daily counters of the rewards layer and the jackpot's draws come back each day.
			if (CustomExtensions.CheckIsNewDay(CREDIT_DAY_KEY) > 0)
			{
				CreditLocalData.data.ResetDailyParams();
				CreditJackpotData.data.ResetData();
			}

			TSingleton<CreditServerMgr>.S.Init();
			TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, OnUserInfoFetched);
			TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserWechatLogined, OnWechatLogined);
			TSingleton<CreditServerMgr>.S.InitUserInfo(TMonoSingleton<PlatformLoginMgr>.S.loginCode);
			TSingleton<CreditServerMgr>.S.GetServerTime();
			TSingleton<CreditRemoteConfMgr>.S.Init();
			TSingleton<CreditRemoteConfMgr>.S.InitVersionHandle();
			TSingleton<CreditTaskMgr>.S.Init();
			TSingleton<DropCoinMgr>.S.Init();

			// The board goes on top: BallMgr ignores touches while any panel is above GamingPanel.
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.MainPanel);
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.WorldUIPanel);
			TMonoSingleton<UIMgr>.S.OpenPanel(UIID.GamingPanel);
		}

		private void InitTables()
		{
			TDTableMetaData[] tables =
			{
				TDCreditConstTable.metaData, TDBallInfoTable.metaData,
				TDCoinsRewardTable.metaData, TDCoinsRewardLowTable.metaData, TDCreditLanguageTable.metaData,
				TDCreditSignTable.metaData, TDCreditTaskTable.metaData, TDSlotTable.metaData,
				TDCreditWheelTable.metaData, TDCreditWithdrawTable.metaData, TDCreditPrizeTable.metaData,
				TDCreditAchievementTable.metaData, TDCreditJPTaskTable.metaData, TDCreditJackpotItemTable.metaData,
				TDCreditDrawRuleTable.metaData, TDDrawItemTable.metaData,
			};
			foreach (var table in tables)
			{
				table.Load();
			}
			TDCreditConstTable.InitConst();
			TDCreditAchievementTable.InitAchievementServerDict();
			TDCreditJackpotItemTable.InitServerDict();
		}

		/// <summary>
		/// The withdraw tiers need the user id, so they are fetched once
		/// the user is known.
		/// </summary>
		private void OnUserInfoFetched(int key, params object[] args)
		{
			TSingleton<CreditServerMgr>.S.GetWithdrawInfos();
		}

		/// <summary>
		/// A WeChat login after the game has started (the withdraw panels' bind buttons) binds
		/// WeChat to the player's account.
		/// </summary>
		private void OnWechatLogined(int key, params object[] args)
		{
			TSingleton<CreditServerMgr>.S.BindUserWechat(CreditHttpConfig.wxAppid, args[0].ToString());
		}
	}
}
