// Stand-in for Unity's UnityEngine.EventSystems: only the base class of the UI components.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }
}
