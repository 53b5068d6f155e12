/*
 * Treats a level report as matching only when the saved chapter equals the target, and handles no
 * game item missions itself.
 */
using Ixberex;
using UnityEngine;
using static Ixberex.CreditHttpPortData.Mission_Submit;

namespace SydaTia.Game
{
	public class GameParamValidator : CreditGameParamValidator
	{
		public override bool IsLevelReportEvt(int target)
		{
			return DataClassHandler<GameData>.data.gamingData.chapter == target;
		}

		public override bool HandleGameItemMission(SubData data)
		{
			return false;
		}
	}
}
