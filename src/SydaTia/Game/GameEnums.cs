namespace SydaTia.Game
{
	// Event keys of the game; their range is apart from the other event-key enums.
	public enum EventID
	{
		OnDropMax = 10000,
		OnExpChange,
		OnGasAdd,
		OnLevelUp,
		OnMaxLevelChange,
		OnScoreChange,
		OnUseAnyBall,
		OnUseForceBall,
	}

	public enum BallType
	{
		Normal,
	}

	public enum CoinScene
	{
		CollectCoin,
		LevelPass,
		Redpag,
		WheelRedPag,
	}

	/// <summary>
	/// Wheel prize kinds, named in the wheel table's type column.
	/// </summary>
	public enum WheelRewardType
	{
		AnyBall,
		ForceBall,
		Redpack,
	}

	public enum PrivacyType
	{
		Garveren,
		WebEye,
	}

	/// <summary>
	/// The limitType column of the creditJPTask table: 0 is an ordinary task.
	/// </summary>
	public static class LimitTypes
	{
		// The ad task, paid after a rewarded ad (CreditJackpotData keeps it as m_ADTask).
		public const int ContinueTime = 1;
		// A task out of stock, whose claim only says so. The invite task (2) is not one: it pays.
		public const int LeftTime = 3;
	}
}
