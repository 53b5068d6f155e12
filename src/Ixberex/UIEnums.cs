namespace Ixberex
{
	/// <summary>
	/// Panel ids of the rewards layer (see SydaTia.Game.UIID for the ranges). The prefab of each id
	/// is named like the member, except the two that UIMgr joins to their panel class.
	/// </summary>
	public enum CreditUI
	{
		CreditMainPanel = 400001,
		CreditSignPanel = 400002,
		CreditTaskPanel = 400003,
		CreditAchievementPanel = 400004,
		CreditWheelPanel = 400005,
		CreditJackpotPanel = 400006,
		CreditJackpotPopPanel = 400007,
		CreditJackpotRulePanel = 400008,
		CreditPopRecordPanel = 400009,
		CreditRankPanel = 400010,
		CreditInvitationPanel = 400011,
		CreditWithdrawPanel = 400012,
		CreditWithdrawCommitPanel = 400013,
		CreditWithdrawConfirmPanel = 400014,
		CreditServerConnectPanel = 400015,
		CreditCommonPopPanel = 400016,
		CreditPoptipPanel = 400017,
		CreditPrizeAddressPanel = 400018,
		CreditLogoutPanel = 400019,
		CreditPrivacyPanel = 400020,
		MyInfoPanel = 400021,
		CreditReadpackPopPanel = 400022,
		CreditRedpackPanel = 400023,
		GetPropertyPanel = 400024,
		CreditLoginPanel = 400025,
		CreditTopEntryPanel = 400026,
		CreditGetPiecePanel = 400027,
		CreditGetInvitationPanel = 400028,
		CreditPopPrizePanel = 400029,
		CreditMixAdDisplayPanel = 400030,
		CreditDrawPanel = 400031,
		CreditBreakEggPanel = 400032,
	}

	/// <summary>
	/// The framework's own panels.
	/// </summary>
	public enum EngineUI
	{
		MaskPanel = 1,
	}

	/// <summary>
	/// What a panel did with the back key: PROCESS_AND_BLOCK stops it there, NOT_PROCESS hands it
	/// to the panel below.
	/// </summary>
	public enum BackKeyCodeResult
	{
		NOT_PROCESS,
		PROCESS_AND_BLOCK,
	}
}
