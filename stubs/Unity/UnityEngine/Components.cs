// Stand-in for Unity's rendering and animation components (UnityEngine: Canvas, Camera, Animator, MeshRenderer).
// Nothing is drawn or animated: they hold the values set on them.
namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>A ray from the screen point straight into the scene.</summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public void SetInteger(string name, int value) { }
    }

    public class MeshRenderer : Component
    {
        public bool enabled { get; set; } = true;
    }
}
