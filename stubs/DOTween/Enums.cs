// Stand-in for DOTween (DG.Tweening): the enums and the callback delegate that the tween settings take.
namespace DG.Tweening
{
    /// <summary>A tween callback (OnComplete, OnKill).</summary>
    public delegate void TweenCallback();

    /// <summary>Easing curves.</summary>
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
        INTERNAL_Zero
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
        CatmullRom
    }

    /// <summary>How DOPath orients its target (only used with SetLookAt).</summary>
    public enum PathMode
    {
        Full3D,
        TopDown2D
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
