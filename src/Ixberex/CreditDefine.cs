namespace Ixberex
{
    /// <summary>
    /// Defaults that the remote config replaces once it answers.
    /// </summary>
    public static class CreditDefine
    {
        /// <summary>Ascending point thresholds of the coin damping levels ("coin_damp").</summary>
        public static int[] CREDIT_COIN_DAMPINGS = { 50000, 100000, 200000, 500000 };

        /// <summary>Random coin ratio per damping level ("common_params" ratio_damp).</summary>
        public static float[] CREDIT_COINRANDOM_DAMPINGS = { 1f, 0.8f, 0.6f, 0.4f, 0.2f };
    }
}
