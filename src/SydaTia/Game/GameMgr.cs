using Ixberex;

namespace SydaTia.Game
{
	/// <summary>
	/// Starts the game once the platform login is done: the tables, the saves, the reward and
	/// remote-config servers, the tasks and the drops, then the game's screens.
	/// </summary>
	public class GameMgr : TSingleton<GameMgr>
	{
		public void InitGameMgr()
		{
			InitTables();

			new PlayerInfoMgr();
			new CreditLocalInfoMgr();
			new CreditJPInfoMgr();

			TSingleton<CreditServerMgr>.S.Init();
			TSingleton<EventSystem>.S.Register(CreditEventID.OnCreditUserInfoFetched, OnUserInfoFetched);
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
				TDConstTable.metaData, TDCreditConstTable.metaData, TDBallInfoTable.metaData,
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
		/// The withdraw tiers and the invitation record need the user id, so they are fetched once
		/// the user is known.
		/// </summary>
		private void OnUserInfoFetched(int key, params object[] args)
		{
			TSingleton<CreditServerMgr>.S.GetWithdrawInfos();
		}
	}
}
