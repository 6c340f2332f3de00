// Stand-in for UnityEngine's 2D physics components: Rigidbody2D, Collider2D, BoxCollider2D,
// CircleCollider2D and Collision2D; Physics2DWorld (next file) simulates them each fixed step.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public bool simulated = true;

        /// <summary>A force in newtons over the next fixed step.</summary>
        public void AddForce(Vector2 force) { Physics2DWorld.AddForce(this, force); }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        internal Rigidbody2D m_Rigidbody;
        /// <summary>The other collider.</summary>
        public Collider2D collider { get; internal set; }
        /// <summary>As in Unity: the other side's rigidbody object if it has one, else the collider's.</summary>
        public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}
