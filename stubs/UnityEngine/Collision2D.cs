// Stand-in for the Unity engine: Collision2D, the argument of the OnCollisionEnter2D/Exit2D messages
// that Physics2D sends (contacts only: the stand-in does not push bodies apart).
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D collider)
        {
            this.collider = collider;
        }

        /// <summary>The incoming collider: the other one.</summary>
        public Collider2D collider { get; }
    }
}
