using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// A scene object that owns BaseComponents (BaseComponent.InitComponent takes it as owner).
    /// </summary>
    public class EntityBase : MonoBehaviour
    {
    }
}
