/*
 * Base for scrolling task lists. InitItems stores the owning panel and hides the template item,
 * m_ObjItems holds the spawned item objects, and UpdateItems refreshes each one with its list
 * index. ClearItems destroys them all and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	public class CreditTaskGroupBase : MonoBehaviour
	{
		[SerializeField]
		protected CreditTaskItemBase m_ItemBase;

		[SerializeField]
		protected ScrollRect m_Scroll;

		protected List<GameObject> m_ObjItems = new List<GameObject>();
		protected AbstractPanel    m_HoldingPanel;

		public virtual void InitItems(AbstractPanel panel)
		{
			m_HoldingPanel = panel;
			m_ItemBase.gameObject.SetActive(false);
		}

		public void ClearItems()
		{
			m_ObjItems.ForEach(p => { Destroy(p); });
			m_ObjItems.Clear();
		}

		protected void UpdateItems(int key, params object[] args)
		{
			for (int i = 0; i < m_ObjItems.Count; i++)
			{
				// Every object in the list has to carry a CreditTaskItemBase, since each one is
				// refreshed through that component.
				m_ObjItems[i].GetComponent<CreditTaskItemBase>().UpdateItem(m_HoldingPanel, i);
			}
		}
	}
}
