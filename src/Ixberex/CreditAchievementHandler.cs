/*
 * An empty class marked obsolete, pointing callers to CreditTaskHandler.
 */
using Ixberex;
using UnityEngine;

namespace Ixberex {
    [System.Obsolete("Use CreditTaskHandler instead.")]
    public class CreditAchievementHandler {
    }
}
