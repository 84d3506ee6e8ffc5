/*
 * Forwards the 2D collision and trigger messages of its GameObject as events, with the other
 * collider.
 */
using UnityEngine;

namespace SelbeRio.Events
{
    public class ColliderEventSystem : MonoBehaviour
    {
        public delegate void ColliderDelegate(ColliderEventSystem sender, Collider2D other);

        public event ColliderDelegate ColliderEntered;
        public event ColliderDelegate TriggerEntered;

        void OnCollisionEnter2D(Collision2D collision)
        {
            if (ColliderEntered != null)
            {
                ColliderEntered(this, collision.collider);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (TriggerEntered != null)
            {
                TriggerEntered(this, other);
            }
        }
    }
}
