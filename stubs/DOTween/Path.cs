// Stand-in for DOTween (DG.Tweening.Plugins.Core.PathCore): the path data a DOTweenPath holds.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>A path: its waypoints.</summary>
    [Serializable]
    public class Path
    {
        public Vector3[] wps = new Vector3[0];
    }
}
