using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// One withdraw tier in the withdraw panel's toggle group; the Toggle on the same object picks
    /// it.
    /// </summary>
    public class CreditWithdrawItemBase : MonoBehaviour
    {
        [SerializeField] private Text m_TxtCash;

        public double cash;
        public int index;
        public string missionId;
        public int needPt;

        public void UpdateItem(int index, CreditWithdrawItemData data)
        {
            this.index = index;
            cash = data.cash;
            missionId = data.missionId;
            needPt = data.needPt;
            m_TxtCash.text = string.Format("{0}元", cash);
        }
    }
}
