// Stand-in for Unity's 2D physics (UnityEngine: Rigidbody2D, Collider2D, CircleCollider2D, Collision2D, Physics2D).
// Nothing is simulated: bodies and colliders hold their values; contacts come from Engine.Collide, hits from Engine.RaycastTarget.
namespace UnityEngine
{
    public enum ForceMode2D { Force }

    public enum RigidbodyType2D { Dynamic, Kinematic }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType { get; set; }
        public float mass { get; set; } = 1f;

        /// <summary>No simulation: the force moves nothing.</summary>
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) { }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other) { transform = other.transform; }

        public Transform transform { get; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
    }

    public static class Physics2D
    {
        /// <summary>Hits the collider of Engine.RaycastTarget (then clears it); else a hit with no collider.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity)
        {
            GameObject target = Engine.RaycastTarget;
            Engine.RaycastTarget = null;
            return new RaycastHit2D { collider = target != null && target.activeInHierarchy ? target.GetComponent<Collider2D>() : null };
        }
    }
}
