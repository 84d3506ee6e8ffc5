/*
 * The component that marks the loading screen prefab; Navigator shows a copy of it while a scene
 * loads.
 */
using UnityEngine;

namespace SelbeRio.Interface.Navigation
{
    public class LoadingScreen : MonoBehaviour
    {
    }
}
