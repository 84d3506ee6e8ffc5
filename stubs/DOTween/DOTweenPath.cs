// Stand-in for DOTween Pro's DOTweenPath (DG.Tweening): a scene component that holds a path's waypoints.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;

namespace DG.Tweening
{
    /// <summary>Holds the waypoints (path.wps) that the code feeds into DOPath; it makes no tween itself.</summary>
    public class DOTweenPath : ABSAnimationComponent
    {
        public Path path = new Path();
    }
}
