using System;
using System.Collections.Generic;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
	/// <summary>
	/// Opens panels by id under UIRoot/PanelRoot. The top panel is the last active child there.
	/// Opening a panel that is open brings it to the top and runs its OnPanelOpen again; a closed
	/// panel object is reused. OpenPanel is OpenTopPanel without a listener.
	/// </summary>
	public class UIMgr : TMonoSingleton<UIMgr>
	{
		#region registry
		private static readonly Dictionary<int, string> s_PrefabNames = CreateRegistry();

		private static Dictionary<int, string> CreateRegistry()
		{
			var names = new Dictionary<int, string>();
			foreach (Type type in new[] { typeof(UIID), typeof(CreditUI), typeof(EngineUI) })
			{
				foreach (object id in Enum.GetValues(type))
				{
					names[Convert.ToInt32(id)] = id.ToString();
				}
			}
			names[(int)CreditUI.CreditReadpackPopPanel] = "CreditRedpackPopPanel";
			names[(int)CreditUI.CreditRedpackPanel] = "CreditRedPacketPanel";
			return names;
		}

		internal static int ToID<T>(T uiID)
		{
			return Convert.ToInt32(uiID);
		}
		#endregion

		private UIRoot m_UIRoot;
		private ResLoader m_Loader;
		private readonly List<AbstractPanel> m_Panels = new List<AbstractPanel>();

		public UIRoot uiRoot
		{
			get
			{
				if (m_UIRoot == null)
				{
					m_UIRoot = UIRoot.Create();
				}
				return m_UIRoot;
			}
		}

		#region open and close
		public void OpenPanel<T>(T uiID, params object[] args)
		{
			OpenTopPanel(uiID, null, args);
		}

		/// <summary>
		/// Opens the panel on top of all others; the listener gets the opened panel.
		/// </summary>
		public void OpenTopPanel<T>(T uiID, Action<AbstractPanel> listener = null, params object[] args)
		{
			int id = ToID(uiID);
			AbstractPanel panel = m_Panels.Find(p => p.m_IsOpen && p.m_UIID == id && p.m_Owner == null) ?? GetFreePanel(id);
			if (panel == null)
			{
				return;
			}
			panel.transform.SetAsLastSibling();
			PlaceDependPanels(panel);
			panel.DoOpen(args);
			if (listener != null)
			{
				listener(panel);
			}
		}

		internal void OpenDependPanel(AbstractPanel owner, int id, int intArg)
		{
			AbstractPanel panel = owner.m_DependPanels.Find(p => p.m_UIID == id) ?? GetFreePanel(id);
			if (panel == null)
			{
				return;
			}
			if (panel.m_Owner != owner)
			{
				panel.m_Owner = owner;
				owner.m_DependPanels.Add(panel);
			}
			panel.m_DependArg = intArg;
			PlaceBesideOwner(panel);
			panel.DoOpen(null);
		}

		public void ClosePanelAsUIID<T>(T uiID)
		{
			int id = ToID(uiID);
			m_Panels.FindAll(p => p.m_IsOpen && p.m_UIID == id).ForEach(p => p.DoClose());
		}

		private AbstractPanel GetFreePanel(int id)
		{
			AbstractPanel panel = m_Panels.Find(p => !p.m_IsOpen && p.m_UIID == id);
			if (panel != null)
			{
				return panel;
			}
			string prefabName;
			if (!s_PrefabNames.TryGetValue(id, out prefabName))
			{
				Log.e("UIMgr: no panel registered for id " + id);
				return null;
			}
			if (m_Loader == null)
			{
				m_Loader = ResLoader.Allocate("UIMgr");
			}
			GameObject prefab = m_Loader.LoadSync<GameObject>(prefabName);
			GameObject go = prefab == null ? null : Instantiate(prefab, uiRoot.panelRoot);
			panel = go == null ? null : go.GetComponent<AbstractPanel>();
			if (panel == null)
			{
				Log.e("UIMgr: no panel prefab " + prefabName);
				return null;
			}
			go.name = prefabName;
			panel.m_UIID = id;
			m_Panels.Add(panel);
			return panel;
		}

		private void PlaceDependPanels(AbstractPanel owner)
		{
			owner.m_DependPanels.ForEach(PlaceBesideOwner);
		}

		/// <summary>
		/// Puts a dependent panel just above its owner (intArg above 0) or just under it.
		/// </summary>
		private void PlaceBesideOwner(AbstractPanel panel)
		{
			Transform trs = panel.transform;
			int index = panel.m_Owner.transform.GetSiblingIndex();
			if (trs.GetSiblingIndex() < index)
			{
				index--;
			}
			trs.SetSiblingIndex(panel.m_DependArg > 0 ? index + 1 : index);
			PlaceDependPanels(panel);
		}
		#endregion

		#region queries
		private AbstractPanel GetTopPanel()
		{
			Transform root = uiRoot.panelRoot;
			for (int i = root.childCount - 1; i >= 0; i--)
			{
				AbstractPanel panel = root.GetChild(i).GetComponent<AbstractPanel>();
				if (panel != null && panel.m_IsOpen)
				{
					return panel;
				}
			}
			return null;
		}

		/// <summary>
		/// The id of the top panel, as T (an id enum or int); 0 when no panel is open.
		/// </summary>
		public T FindTopPanel<T>()
		{
			AbstractPanel top = GetTopPanel();
			int id = top == null ? 0 : top.m_UIID;
			return (T)(typeof(T).IsEnum ? Enum.ToObject(typeof(T), id) : Convert.ChangeType(id, typeof(T)));
		}

		public bool HasPanelActiveInScene<T>(T uiID)
		{
			int id = ToID(uiID);
			return m_Panels.Exists(p => p.m_IsOpen && p.m_UIID == id);
		}

		/// <summary>
		/// True when that panel is open and another open panel lies above it.
		/// </summary>
		public bool HasTopPanelInPanel<T>(T uiID)
		{
			int id = ToID(uiID);
			AbstractPanel panel = m_Panels.Find(p => p.m_IsOpen && p.m_UIID == id);
			return panel != null && GetTopPanel() != panel;
		}
		#endregion

		/// <summary>
		/// The back key goes down from the top panel until one blocks it.
		/// </summary>
		private void Update()
		{
			if (!Input.GetKeyDown(KeyCode.Escape))
			{
				return;
			}
			Transform root = uiRoot.panelRoot;
			for (int i = root.childCount - 1; i >= 0; i--)
			{
				AbstractPanel panel = root.GetChild(i).GetComponent<AbstractPanel>();
				if (panel != null && panel.m_IsOpen && panel.OnBackKeyDown() == BackKeyCodeResult.PROCESS_AND_BLOCK)
				{
					return;
				}
			}
		}
	}

	/// <summary>
	/// The UI tree: UIRoot with PanelRoot (panels), Canvas (root canvas and its scaler), UICamera
	/// and FloatRoot (floating messages).
	/// </summary>
	public class UIRoot : MonoBehaviour
	{
		private Transform m_PanelRoot;
		private Canvas m_RootCanvas;
		private Camera m_UICamera;
		private Transform m_FloatRoot;

		public Transform panelRoot { get { return m_PanelRoot; } }
		public Canvas rootCanvas { get { return m_RootCanvas; } }
		public Camera uiCamera { get { return m_UICamera; } }
		public Transform floatRoot { get { return m_FloatRoot; } }

		internal static UIRoot Create()
		{
			UIRoot root = new GameObject("UIRoot").AddComponent<UIRoot>();
			root.m_PanelRoot = root.AddChild("PanelRoot").transform;
			GameObject canvas = root.AddChild("Canvas");
			root.m_RootCanvas = canvas.AddComponent<Canvas>();
			canvas.AddComponent<CanvasScaler>();
			root.m_UICamera = root.AddChild("UICamera").AddComponent<Camera>();
			root.m_FloatRoot = root.AddChild("FloatRoot").transform;
			return root;
		}

		private GameObject AddChild(string childName)
		{
			GameObject go = new GameObject(childName);
			go.transform.SetParent(transform);
			return go;
		}
	}
}
