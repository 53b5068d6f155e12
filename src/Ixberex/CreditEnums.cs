namespace Ixberex
{
	// Each enum used as an event key has its own range, so that keys never collide in EventSystem.

	public enum CreditEventID
	{
		CreditRefreshDrawTestDatas = 20000,
		OnActValueChanged,
		OnCreditDoSign,
		OnCreditDrawCountUpdate,
		OnCreditGetPropClosed,
		OnCreditInviteAward,
		OnCreditInviteInfoFetched,
		OnCreditLockChance,
		OnCreditMissionCompletionQueried,
		OnCreditMissionDoubled,
		OnCreditMissionInfoFetched,
		OnCreditMissionVerified,
		OnCreditPtUpdate,
		OnCreditRemoteConfFetched_Act,
		OnCreditRemoteConfFetched_CoinDamp,
		OnCreditRemoteConfFetched_Common,
		OnCreditRemoteConfFetched_Entrance,
		OnCreditRemoteConfFetched_InviteNeed,
		OnCreditRemoteConfFetched_Ranking,
		OnCreditRemoteConfFetched_Version,
		OnCreditRemoteConfFetched_Withdraw,
		OnCreditRequestTimeout,
		OnCreditSettingBack,
		OnCreditSignChecked,
		OnCreditTaskChecked,
		OnCreditTaskRedPoint,
		OnCreditTaskRewardGet,
		OnCreditTaskRewardVerified,
		OnCreditTaskTrigger,
		OnCreditUserInfoFetched,
		OnCreditUserWechatLogined,
		OnCreditWithdrawInfoFetched,
		OnCreditWithdrawProgressed,
		OnDrawComplete,
		OnJackPotActDone,
		OnOfflineBack,
		OnUpdateSignNext,
	}

	public enum SDKEventID
	{
		OnMixViewViewClicked = 30000,
	}

	/// <summary>
	/// Task kinds, named in the task tables' handler column.
	/// </summary>
	public enum CreditTaskType
	{
		None = 40000,
		CheckActAdShow,
		CheckDrawCount,
		CheckLevelUpTimes,
		CheckMergeTimes,
		CheckPlayTime,
	}

	public enum CreditRemoteConfType
	{
		Withdraw,
	}

	/// <summary>
	/// Prize kinds, named in the jackpot tables' type column.
	/// </summary>
	public enum PropertyType
	{
		Coin,
		CoinBagPiece,
		GameToken,
		IphonePiece,
		IphoneSuperPiece,
		TvPiece,
		TvSuperPiece,
	}

	public enum LoginType
	{
		Wechat,
	}

	public static class ProductConfData
	{
		public static class ActualType
		{
			// Passed as the multiple of a mission submit that spends items.
			public const int UseItem = 1;
		}
	}
}
