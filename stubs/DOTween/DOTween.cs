// Stand-in for DOTween (DG.Tweening): the DOTween class, which keeps the live tweens and advances them
// from the engine stand-in's frame loop (UnityEngine.Player.TweenUpdate).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Creates generic tweens and controls all tweens.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static readonly Action<float> update = Update;

        static DOTween()
        {
            Player.TweenUpdate = update;
            Player.ResetHook += OnPlayerReset;
        }

        /// <summary>Tweens a float from the getter's value (read when the tween starts) to endValue.</summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new FloatTweener(null, getter, setter, endValue, duration);
        }

        /// <summary>Kills every tween (completing each first when complete is true); returns how many.</summary>
        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            tweens.RemoveAll(t => !t.active);
            return count;
        }

        /// <summary>The live tweens with this id (in creation order), or null when there are none.</summary>
        public static List<Tween> TweensById(object id, bool playingOnly = false, List<Tween> fillableList = null)
        {
            if (id == null)
            {
                return null;
            }
            List<Tween> found = fillableList ?? new List<Tween>();
            if (fillableList != null)
            {
                fillableList.Clear();
            }
            foreach (Tween t in tweens)
            {
                if (!t.active || t.id == null || (playingOnly && !t.isPlaying))
                {
                    continue;
                }
                if (ReferenceEquals(t.id, id) || t.id.Equals(id))
                {
                    found.Add(t);
                }
            }
            return found.Count == 0 ? null : found;
        }

        // ---- internal: registry and frame update ----

        internal static void Register(Tween t)
        {
            // Hooked again on each creation, in case the engine's loop was reset.
            Player.TweenUpdate = update;
            tweens.Add(t);
        }

        /// <summary>Kills the live tweens whose target is this object; returns how many.</summary>
        internal static int KillByTarget(object target, bool complete)
        {
            if (ReferenceEquals(target, null))
            {
                return 0;
            }
            int count = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        /// <summary>The engine starts again (Player.Reset): every tween dies silently.</summary>
        private static void OnPlayerReset()
        {
            foreach (Tween t in tweens)
            {
                t.KillSilently();
            }
            tweens.Clear();
            Player.TweenUpdate = update;
        }

        /// <summary>One frame: every playing tween advances by deltaTime; tweens whose target was destroyed die silently.</summary>
        private static void Update(float deltaTime)
        {
            Tween[] current = tweens.ToArray();
            foreach (Tween t in current)
            {
                if (!t.active)
                {
                    continue;
                }
                if (t.TargetIsGone)
                {
                    t.KillSilently();
                    continue;
                }
                t.Advance(deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
