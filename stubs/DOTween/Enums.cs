// Stand-in for DOTween (DG.Tweening): the enums and the callback delegate that the tween settings take.
namespace DG.Tweening
{
    /// <summary>A tween callback (OnComplete, OnKill).</summary>
    public delegate void TweenCallback();

    /// <summary>Easing curves. The Flash family and INTERNAL_Custom fall back to linear.</summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce,
        Flash,
        InFlash,
        OutFlash,
        InOutFlash,
        INTERNAL_Zero,
        INTERNAL_Custom
    }

    /// <summary>How a looping tween starts its next loop.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    /// <summary>How DOPath joins its waypoints.</summary>
    public enum PathType
    {
        Linear,
        CatmullRom,
        CubicBezier
    }

    /// <summary>How DOPath orients its target (only used with SetLookAt).</summary>
    public enum PathMode
    {
        Ignore,
        Full3D,
        TopDown2D,
        Sidescroller2D
    }

    /// <summary>How a rotation tween reaches its end value.</summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }
}
