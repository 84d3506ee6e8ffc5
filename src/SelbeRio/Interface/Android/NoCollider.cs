/*
 * Component that runs in edit mode but does nothing when awakened.
 */
using UnityEngine;

namespace SelbeRio.Interface.Android
{
    [ExecuteInEditMode]
    public class NoCollider : MonoBehaviour
    {
        private void Awake()
        {}
        
    }
}
