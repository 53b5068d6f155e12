namespace Ixberex
{
    /// <summary>
    /// Rewards by the player's coin-damping stage: the number of "coin_damp" point thresholds the
    /// points have passed.
    /// </summary>
    public static class CreditUtils
    {
        /// <summary>
        /// The mission of this stage, e.g. "combo_coin_2".
        /// </summary>
        public static string GetStagedMissionId(string baseMissionId)
        {
            return baseMissionId + "_" + CreditRemoteConfMgr.S.coinDampingHandler.coinDampingLvl;
        }

        /// <summary>
        /// The amount scaled by this stage's "ratio_damp" ratio, the last ratio serving every
        /// stage past the list.
        /// </summary>
        public static int GetStagedRewardAmount(int baseAmount)
        {
            float[] ratios = CreditRemoteConfMgr.S.commonHandler.ratioDampings;
            int stage = System.Math.Min(CreditRemoteConfMgr.S.coinDampingHandler.coinDampingLvl, ratios.Length - 1);
            return (int)(baseAmount * ratios[stage]);
        }
    }
}
