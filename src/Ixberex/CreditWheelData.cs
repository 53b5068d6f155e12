/*
 * Wheel spin budget that starts at 10 chances and counts the spins used overall.
 */
namespace Ixberex
{
    public class CreditWheelData : DataDirtyHandler
    {
        public int chance = 10;

        public int totalWheelCount = 0;

        public bool CalcWheelChance(int count)
        {
            if (count < 0)
                return false;

            // Rejects spends over the budget: with 10 left, a spend of 3 leaves 7, but 11 returns
            // false and changes nothing.
            if (chance - count < 0)
                return false;

            chance -= count;
            totalWheelCount += count;

            SetDataDirty();

            return true;
        }

        public void ResetWheel()
        {
            chance = 10;
            SetDataDirty();
        }
    }
}
