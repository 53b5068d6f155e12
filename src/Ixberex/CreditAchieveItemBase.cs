/*
 * Declares a subclass of CreditTaskItemBase that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public class CreditAchieveItemBase : CreditTaskItemBase 
    {
       
    }
}
