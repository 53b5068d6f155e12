// Stand-in for Unity's UGUI components (UnityEngine.UI): state and events, nothing is drawn.
// A pointer click is Button.Press / Toggle.Press (stand-in only; the player calls them).
// A Toggle with no group joins the ToggleGroup of its nearest ancestor, as a prefab would wire it.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = new Color(1, 1, 1, 1);

        public virtual Color color { get => m_Color; set => m_Color = value; }

        public virtual void SetNativeSize() { }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual bool IsInteractable() { return m_Interactable; }

        /// <summary>Whether a pointer reaches it: active in the hierarchy, enabled and interactable.</summary>
        protected bool CanPress() { return IsActive() && IsInteractable(); }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        /// <summary>Stand-in only: a pointer click. Returns false when the button does not take it.</summary>
        public bool Press()
        {
            if (!CanPress()) return false;
            m_OnClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private bool m_IsOn;

        public bool isOn { get => m_IsOn; set => Set(value); }

        /// <summary>Stand-in only: a pointer click, which flips the toggle. Returns false when it does not take it.</summary>
        public bool Press()
        {
            if (!CanPress()) return false;
            isOn = !isOn;
            return true;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group == null)
            {
                for (var parent = transform.parent; parent != null && m_Group == null; parent = parent.parent)
                    m_Group = parent.GetComponent<ToggleGroup>();
            }
            m_Group?.Register(this);
        }

        protected override void OnDisable()
        {
            m_Group?.Unregister(this);
            base.OnDisable();
        }

        // As in Unity: in a group one toggle stays on, and a toggle turning on turns the others off.
        private void Set(bool value)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || !m_Group.AnyTogglesOn())
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
            }
            onValueChanged.Invoke(m_IsOn);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> m_Toggles = new List<Toggle>();

        public Toggle GetFirstActiveToggle() { return m_Toggles.Find(t => t.isOn); }

        public bool AnyTogglesOn() { return GetFirstActiveToggle() != null; }

        internal void Register(Toggle toggle) { if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle); }

        internal void Unregister(Toggle toggle) { m_Toggles.Remove(toggle); }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in m_Toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = "";

        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>Clamped to 0..1, the default range.</summary>
        public float value { get => m_Value; set => m_Value = Mathf.Clamp01(value); }
    }

    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        /// <summary>The scrolled object; a blank child "Content" when the view names none.</summary>
        public RectTransform content
        {
            get
            {
                if (m_Content == null)
                {
                    var go = new GameObject("Content");
                    go.transform.SetParent(transform);
                    m_Content = go.AddComponent<RectTransform>();
                }
                return m_Content;
            }
            set => m_Content = value;
        }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(720, 1280);

        public Vector2 referenceResolution { get => m_ReferenceResolution; set => m_ReferenceResolution = value; }
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { PreferredSize }

        [SerializeField] private FitMode m_VerticalFit;

        public FitMode verticalFit { get => m_VerticalFit; set => m_VerticalFit = value; }
    }
}
