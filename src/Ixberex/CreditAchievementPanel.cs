/*
 * Empty panel type that adds nothing to the AbstractPanel it extends.
 */
namespace Ixberex
{
    public class CreditAchievementPanel : AbstractPanel
    {
    }
}
