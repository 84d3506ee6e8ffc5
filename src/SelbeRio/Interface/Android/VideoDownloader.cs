/*
 * Empty MonoBehaviour; attaching it adds no fields or behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRio.Interface.Android
{
    public class VideoDownloader : MonoBehaviour
    {
    }
}
