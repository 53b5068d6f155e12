using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Ixberex
{
	/// <summary>
	/// Base of every panel. UIMgr opens and closes it: OnUIInit runs once per panel object,
	/// OnPanelOpen(args) and OnOpen on each open, OnClose on each close. A closed panel is kept
	/// inactive under PanelRoot and reused by the next open.
	/// </summary>
	public class AbstractPanel : MonoBehaviour
	{
		#region state kept by UIMgr
		internal int m_UIID;
		internal bool m_IsOpen;
		internal AbstractPanel m_Owner;
		// Where a dependent panel sits: above its owner when positive, else just under it.
		internal int m_DependArg;
		internal readonly List<AbstractPanel> m_DependPanels = new List<AbstractPanel>();
		private bool m_IsInited;
		private ResLoader m_Loader;
		private readonly List<(object key, OnEvent fun, Action unRegister)> m_Events = new List<(object, OnEvent, Action)>();
		#endregion

		#region life cycle
		protected virtual void OnUIInit()
		{
		}

		protected virtual void OnPanelOpen(params object[] args)
		{
		}

		protected virtual void OnOpen()
		{
		}

		protected virtual void OnClose()
		{
		}

		/// <summary>
		/// The back key reaches the top panel first; a panel that does nothing with it hands it on.
		/// </summary>
		public virtual BackKeyCodeResult OnBackKeyDown()
		{
			return BackKeyCodeResult.NOT_PROCESS;
		}

		internal void DoOpen(object[] args)
		{
			gameObject.SetActive(true);
			m_IsOpen = true;
			if (!m_IsInited)
			{
				m_IsInited = true;
				OnUIInit();
			}
			OnPanelOpen(args ?? new object[0]);
			OnOpen();
		}

		internal void DoClose()
		{
			if (!m_IsOpen)
			{
				return;
			}
			m_IsOpen = false;
			OnClose();
			m_Events.ForEach(e => e.unRegister());
			m_Events.Clear();
			new List<AbstractPanel>(m_DependPanels).ForEach(p => p.DoClose());
			if (m_Owner != null)
			{
				m_Owner.m_DependPanels.Remove(this);
				m_Owner = null;
			}
			gameObject.SetActive(false);
		}
		#endregion

		#region helpers for panels
		public void CloseSelfPanel()
		{
			DoClose();
		}

		/// <summary>
		/// Registers with the EventSystem until this panel closes; a second registration of the same
		/// handler while open is ignored.
		/// </summary>
		public void RegisterEvent<T>(T key, OnEvent fun)
		{
			if (m_Events.Exists(e => e.key.Equals(key) && e.fun == fun))
			{
				return;
			}
			TSingleton<EventSystem>.S.Register(key, fun);
			m_Events.Add((key, fun, () => TSingleton<EventSystem>.S.UnRegister(key, fun)));
		}

		/// <summary>
		/// Opens a panel that belongs to this one and closes with it; intArg above 0 puts it above
		/// this panel, otherwise it lies under it (a mask).
		/// </summary>
		protected void OpenDependPanel<T>(T uiID, int intArg = 0)
		{
			TMonoSingleton<UIMgr>.S.OpenDependPanel(this, UIMgr.ToID(uiID), intArg);
		}

		protected void CloseDependPanel<T>(T uiID)
		{
			int id = UIMgr.ToID(uiID);
			m_DependPanels.FindAll(p => p.m_UIID == id).ForEach(p => p.DoClose());
		}

		/// <summary>
		/// A sprite of this panel's atlas, named "&lt;prefab name&gt;SpritesData".
		/// </summary>
		public Sprite FindSprite(string spriteName, bool flag = false)
		{
			if (m_Loader == null)
			{
				m_Loader = ResLoader.Allocate(name);
			}
			return m_Loader.FindSprite(name + "SpritesData", spriteName);
		}
		#endregion
	}

	/// <summary>
	/// A panel that can shrink away before it closes: OnPanelHideComplete runs when the hide ends,
	/// and the panels close themselves there.
	/// </summary>
	public class AbstractAnimPanel : AbstractPanel
	{
		protected void HideSelfWithAnim()
		{
			Vector3 scale = transform.localScale;
			transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
			{
				OnPanelHideComplete();
				transform.localScale = scale;
			});
		}

		protected virtual void OnPanelHideComplete()
		{
		}
	}
}
