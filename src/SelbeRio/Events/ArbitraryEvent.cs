/*
 * Raises Done with its GameObject when dispatch is called, e.g. from an inspector UnityEvent such
 * as a DOTweenAnimation's onComplete.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SelbeRio.Events
{
    public class ArbitraryEvent : MonoBehaviour
    {
        public event UnityAction<GameObject> Done;

        public void dispatch()
        {
            if (Done != null)
            {
                Done(gameObject);
            }
        }
    }
}
