using UnityEngine;
using SydaTia.Game;

namespace Ixberex
{
	/// <summary>
	/// Gathers the CreditSignItemBase children and redraws each with its index and a shared loader,
	/// once at init and again on every sign event, which is registered through the owning panel.
	/// </summary>
	public class CreditSignContainer : MonoBehaviour
	{
		private CreditSignItemBase[] m_SignViews;

		private AbstractPanel m_HoldingPanel;

		private ResLoader m_Loader;
		private int m_SignId = 0;

		public void InitItems(AbstractPanel panel)
		{
			// Each call to InitItems allocates a new loader, which is passed to every sign item.
			m_Loader = ResLoader.Allocate(this.GetType().ToString());
			m_HoldingPanel = panel;
			m_SignViews = GetComponentsInChildren<CreditSignItemBase>();

			panel.RegisterEvent(CreditEventID.OnCreditDoSign, UpdateItems);

			// Draws once right away, so the items are correct before any sign event arrives.
			UpdateItems(0);
		}

		private void UpdateItems(int key, params object[] args)
		{
			for (int i = 0; i < m_SignViews.Length; i++)
			{
				m_SignViews[i].SetView(i, m_Loader);
			}
		}
	}
}
