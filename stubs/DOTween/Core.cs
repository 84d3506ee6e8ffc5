// Stand-in for DOTween (DG.Tweening.Core): the getter and setter delegates and the base of the scene
// animation components.
using System;
using UnityEngine;
using DG.Tweening;

namespace DG.Tweening.Core
{
    /// <summary>Reads the value a generic tween drives.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes the value a generic tween drives.</summary>
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Base of DOTweenAnimation and DOTweenPath: holds the tween the component made, and controls it.
    /// </summary>
    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        /// <summary>The component's tween (null until it is made).</summary>
        [NonSerialized]
        public Tween tween;

        /// <summary>The scene's callback for the end of the tween, used when hasOnComplete is set.</summary>
        public bool hasOnComplete;
        public UnityEngine.Events.UnityEvent onComplete = new UnityEngine.Events.UnityEvent();

        public virtual void DOPlay()
        {
            TweenExtensions.Play(tween);
        }

        public virtual void DOPlayBackwards()
        {
            TweenExtensions.PlayBackwards(tween);
        }

        public virtual void DOPause()
        {
            TweenExtensions.Pause(tween);
        }

        public virtual void DOTogglePause()
        {
            TweenExtensions.TogglePause(tween);
        }

        public virtual void DORewind()
        {
            TweenExtensions.Rewind(tween);
        }

        public virtual void DORestart()
        {
            TweenExtensions.Restart(tween);
        }

        public virtual void DOKill()
        {
            TweenExtensions.Kill(tween);
        }
    }
}
