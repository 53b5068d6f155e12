/*
 * Base for components owned by an EntityBase. InitComponent stores the owner, and the remaining
 * lifecycle hooks are empty virtuals for subclasses to override.
 */
namespace SydaTia.Game
{
    public class BaseComponent
    {
        protected EntityBase m_Owner;

        public virtual void InitComponent(EntityBase owner)
        {
            m_Owner = owner;
        }

        public virtual void Start()
        {
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void OnDestory()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }
    }
}
