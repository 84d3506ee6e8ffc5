// Stand-in for the Unity engine: Collision2D, the argument of the OnCollisionEnter2D/Exit2D messages
// that Physics2D sends (contacts only: the stand-in does not push bodies apart).
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        /// <summary>The incoming collider: the other one.</summary>
        public Collider2D collider { get; }
        /// <summary>The collider of the object that receives the message.</summary>
        public Collider2D otherCollider { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
        public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
    }
}
