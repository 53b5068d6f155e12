using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// One slice of the prize wheel, showing its prize.
    /// </summary>
    public class CreditWheelItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TxtTips;

        public void UpdateItem(AbstractPanel panel, SydaTia.Game.TDCreditWheel data, int index)
        {
            m_TxtTips.text = data.tips;
        }
    }
}
