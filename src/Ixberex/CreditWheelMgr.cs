namespace Ixberex
{
    /// <summary>
    /// Picks the prize-wheel slice, every slice alike.
    /// </summary>
    public class CreditWheelMgr : TSingleton<CreditWheelMgr>
    {
        /// <summary>
        /// An index into TDCreditWheelTable.dataList, the slice the wheel stops on.
        /// </summary>
        public int GetRandomTarId()
        {
            return RandomHelper.Range(0, SydaTia.Game.TDCreditWheelTable.count);
        }
    }
}
