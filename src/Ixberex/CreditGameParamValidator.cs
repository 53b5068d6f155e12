using SydaTia.Game;

namespace Ixberex
{
    /// <summary>
    /// The game's side of the credit missions; the game derives from it (GameParamValidator) for
    /// the checks that depend on its rules.
    /// </summary>
    public class CreditGameParamValidator
    {
        /// <summary>
        /// The player's level, which the jackpot's level tasks count toward.
        /// </summary>
        public int GetGameLvl()
        {
            return DataClassHandler<GameData>.data.gamingData.chapter;
        }

        /// <summary>
        /// Gives the game a verified mission first; true when the game has handled it.
        /// </summary>
        public virtual bool HandleGameItemMission(CreditHttpPortData.Mission_Submit.SubData data)
        {
            return false;
        }

        public virtual bool IsLevelReportEvt(int target)
        {
            return false;
        }
    }
}
