/*
 * A component whose Start method does nothing.
 */
using UnityEngine;

namespace Scripts.Games
{
    public class RelistenButton : MonoBehaviour
    {
        public void Start()
        {
        }
    }
}
