/*
 * Overrides item setup with an empty body, so it builds no items and skips the base setup.
 */
using UnityEngine;

namespace Ixberex
{
    public class CreditAchievementGroup : CreditTaskGroupBase
    {
        public override void InitItems(AbstractPanel panel)
        {
        }
    }
}
