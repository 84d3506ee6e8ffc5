/*
 * ActionListTester is an empty MonoBehaviour, so attaching it to a GameObject adds no behaviour.
 */
using UnityEngine;
using SelbeRio.Sound;
using SelbeRio.Data;
using SelbeRio.Video;
using SelbeRio.Animation;
using SelbeRio.Interface.InterfacePlayList;
using SelbeRio.Common;

namespace SelbeRio.Interface.DebugUtils
{
    public class ActionListTester:MonoBehaviour
    {
    }
}
