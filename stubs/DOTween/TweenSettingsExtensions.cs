// Stand-in for DOTween (DG.Tweening): the chained settings (SetEase, OnComplete, SetDelay, SetLoops ...).
// Each returns the tween with its own type, so chains keep Tweener or Sequence.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Settings chained on a tween right after it is made.</summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (IsLive(t))
            {
                t.easeType = ease;
            }
            return t;
        }

        /// <summary>Sets the callback fired when the tween completes (replacing any earlier one).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (IsLive(t))
            {
                t.onComplete = action;
            }
            return t;
        }

        /// <summary>Sets the callback fired when the tween is killed (also by auto-kill after completing).</summary>
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (IsLive(t))
            {
                t.onKill = action;
            }
            return t;
        }

        /// <summary>Delays the start; no effect once the delay has run out (Rewind with the delay resets it).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (IsLive(t) && !t.delayComplete)
            {
                t.delay = delay < 0f ? 0f : delay;
            }
            return t;
        }

        /// <summary>Number of loops (-1 for infinite) and how each next loop starts.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (IsLive(t))
            {
                t.loops = loops < 0 ? -1 : (loops == 0 ? 1 : loops);
                t.loopType = loopType;
            }
            return t;
        }

        /// <summary>An id to find the tween by (DOTween.TweensById).</summary>
        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            if (IsLive(t))
            {
                t.id = objectId;
            }
            return t;
        }

        /// <summary>Whether the tween is killed when it completes (on by default).</summary>
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (IsLive(t))
            {
                t.autoKill = autoKillOnCompletion;
            }
            return t;
        }

        /// <summary>Treats the end value as an offset from the start value read when the tween starts.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            if (IsLive(t) && !t.startupDone)
            {
                t.isRelative = isRelative;
            }
            return t;
        }


        /// <summary>
        /// On a DOPath tween: orient the target toward the path ahead. Here it is recorded and changes
        /// nothing (no orientation is applied).
        /// </summary>
        public static Tweener SetLookAt(this Tweener t, float lookAhead, Vector3? forwardDirection = null, Vector3? up = null)
        {
            PathTweener path = t as PathTweener;
            if (path != null && path.active)
            {
                path.lookAhead = lookAhead;
            }
            return t;
        }

        private static bool IsLive(Tween t)
        {
            return t != null && t.active;
        }
    }
}
