// Stand-in for DOTween (DG.Tweening): control of a tween (Kill, Complete, Play, Pause, Rewind ...) and
// WaitForCompletion for coroutines. A null or dead tween is ignored, as in DOTween's safe mode.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Controls a tween once it exists.</summary>
    public static class TweenExtensions
    {
        /// <summary>
        /// For `yield return`: waits while the tween is alive and not complete. A tween that is already
        /// complete or dead when this is called does not make the coroutine wait.
        /// </summary>
        public static YieldInstruction WaitForCompletion(this Tween t)
        {
            return new WaitForTweenCompletion(t);
        }

        /// <summary>Kills the tween (completing it first when complete is true), firing OnKill.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
            {
                t.Kill(complete);
            }
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.Play();
            }
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null)
            {
                t.Pause();
            }
            return t;
        }

        /// <summary>Plays forward (no effect when already complete).</summary>
        public static void PlayForward(this Tween t)
        {
            if (t != null)
            {
                t.PlayForward();
            }
        }

        /// <summary>Plays backward toward the start, where it pauses.</summary>
        public static void PlayBackwards(this Tween t)
        {
            if (t != null)
            {
                t.PlayBackwards();
            }
        }

        public static void TogglePause(this Tween t)
        {
            if (t != null)
            {
                t.TogglePause();
            }
        }

        /// <summary>Goes back to the start value (and the delay, when includeDelay) and pauses.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null)
            {
                t.Rewind(includeDelay);
            }
        }

        /// <summary>Rewinds and plays again.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t != null)
            {
                t.Restart(includeDelay);
            }
        }

        /// <summary>True while the tween has not been killed.</summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.active;
        }

        private sealed class WaitForTweenCompletion : YieldInstruction
        {
            private readonly Tween tween;
            private readonly bool doneAtStart;

            internal WaitForTweenCompletion(Tween tween)
            {
                this.tween = tween;
                doneAtStart = tween == null || !tween.active || tween.isComplete;
            }

            protected internal override bool KeepWaiting
            {
                get { return !doneAtStart && tween.active && !tween.isComplete; }
            }
        }
    }
}
