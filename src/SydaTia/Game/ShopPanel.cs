using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// The shop: nothing is sold here, so it only closes.
    /// </summary>
    public class ShopPanel : AbstractPanel
    {
        [SerializeField]
        private Button m_BtnClose;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnClose.onClick.AddListener(OnClickClose);
        }

        void OnClickClose()
        {
            CloseSelfPanel();
        }
    }
}
