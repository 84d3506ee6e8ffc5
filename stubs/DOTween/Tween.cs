// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, the timing state that the frame loop advances.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween: a value driven from a start to an end over a duration, after an optional delay, with
    /// ease and loops. The frame loop advances it (see DOTween); its start value is read when it starts
    /// (after the delay) unless From set it.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal object id;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType;
        internal bool autoKill = true;
        internal bool isRelative;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isComplete;
        internal bool startupDone;
        internal bool delayComplete;
        internal float elapsedDelay;
        internal float elapsed;

        internal Tween(object target, float duration, Ease defaultEase)
        {
            this.target = target;
            this.duration = duration < 0f ? 0f : duration;
            this.easeType = defaultEase;
            DOTween.Register(this);
        }

        /// <summary>True while the tween is alive and not paused (a complete tween is not playing).</summary>
        public bool IsPlaying()
        {
            return active && isPlaying;
        }

        internal bool IsInfinite
        {
            get { return loops < 0; }
        }

        /// <summary>True when the tween's target is a Unity object that has been destroyed.</summary>
        internal bool TargetIsGone
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        /// <summary>Reads the start value (and makes the end value absolute when relative).</summary>
        internal abstract void Startup();

        /// <summary>Sets the value for an eased progress; loopOffset counts Incremental loops done.</summary>
        internal abstract void ApplyProgress(float easedProgress, int loopOffset);

        // ---- frame update ----

        internal void Advance(float deltaTime)
        {
            if (!active || !isPlaying)
            {
                return;
            }
            if (isBackwards)
            {
                if (!startupDone || elapsed <= 0f)
                {
                    isPlaying = false;
                    return;
                }
                elapsed -= deltaTime;
                if (elapsed < 0f)
                {
                    elapsed = 0f;
                }
                isComplete = false;
                if (!SafeApplyAt(elapsed))
                {
                    return;
                }
                if (elapsed <= 0f)
                {
                    isPlaying = false;
                }
                return;
            }
            if (isComplete)
            {
                isPlaying = false;
                return;
            }
            if (!delayComplete)
            {
                elapsedDelay += deltaTime;
                if (elapsedDelay < delay)
                {
                    return;
                }
                deltaTime = elapsedDelay - delay;
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (!startupDone && !SafeStartup())
            {
                return;
            }
            elapsed += deltaTime;
            if (!IsInfinite && elapsed >= duration * loops)
            {
                CompleteNow();
                return;
            }
            SafeApplyAt(elapsed);
        }

        // ---- control (called by TweenExtensions and the scene components) ----

        internal void CompleteNow()
        {
            if (!active || IsInfinite)
            {
                return;
            }
            delayComplete = true;
            if (!startupDone && !SafeStartup())
            {
                return;
            }
            elapsed = duration * loops;
            if (!SafeApplyAt(elapsed))
            {
                return;
            }
            isComplete = true;
            isPlaying = false;
            isBackwards = false;
            Fire(onComplete);
            // Not when OnComplete restarted or rewound it.
            if (autoKill && active && isComplete)
            {
                Kill(false);
            }
        }

        internal void Kill(bool complete)
        {
            if (!active)
            {
                return;
            }
            if (complete && !isComplete)
            {
                CompleteNow();
                if (!active)
                {
                    return;
                }
            }
            active = false;
            isPlaying = false;
            Fire(onKill);
        }

        /// <summary>Safe mode: the target is gone or the value could not be set; no callbacks.</summary>
        internal void KillSilently()
        {
            active = false;
            isPlaying = false;
        }

        internal void Play()
        {
            if (!active)
            {
                return;
            }
            if (isBackwards ? (!startupDone || elapsed <= 0f) : isComplete)
            {
                return;
            }
            isPlaying = true;
        }

        internal void Pause()
        {
            if (active)
            {
                isPlaying = false;
            }
        }

        internal void TogglePause()
        {
            if (!active)
            {
                return;
            }
            if (isPlaying)
            {
                Pause();
            }
            else
            {
                Play();
            }
        }

        internal void PlayForward()
        {
            if (!active)
            {
                return;
            }
            isBackwards = false;
            Play();
        }

        internal void PlayBackwards()
        {
            if (!active)
            {
                return;
            }
            isBackwards = true;
            Play();
        }

        internal void Rewind(bool includeDelay)
        {
            if (!active)
            {
                return;
            }
            isPlaying = false;
            isComplete = false;
            isBackwards = false;
            elapsed = 0f;
            if (includeDelay)
            {
                elapsedDelay = 0f;
                delayComplete = false;
            }
            else
            {
                elapsedDelay = delay;
                delayComplete = true;
            }
            if (startupDone)
            {
                SafeApplyAt(0f);
            }
        }

        internal void Restart(bool includeDelay)
        {
            if (!active)
            {
                return;
            }
            Rewind(includeDelay);
            isPlaying = true;
        }

        // ---- helpers ----

        /// <summary>Sets the value that belongs to a time (delay excluded) along all loops.</summary>
        internal bool SafeApplyAt(float time)
        {
            int loopIndex;
            float normalized;
            if (duration <= 0f)
            {
                loopIndex = IsInfinite ? 0 : loops - 1;
                normalized = 1f;
            }
            else
            {
                loopIndex = (int)Math.Floor(time / duration);
                if (loopIndex < 0)
                {
                    loopIndex = 0;
                }
                if (!IsInfinite && loopIndex >= loops)
                {
                    loopIndex = loops - 1;
                    normalized = 1f;
                }
                else
                {
                    normalized = (time - loopIndex * duration) / duration;
                }
            }
            bool mirrored = loopType == LoopType.Yoyo && (loopIndex % 2) == 1;
            float progress = mirrored ? 1f - normalized : normalized;
            float eased = EaseCurves.Evaluate(easeType, progress);
            int offset = loopType == LoopType.Incremental ? loopIndex : 0;
            return SafeApplyProgress(eased, offset);
        }

        internal bool SafeApplyProgress(float eased, int loopOffset)
        {
            if (TargetIsGone)
            {
                KillSilently();
                return false;
            }
            try
            {
                ApplyProgress(eased, loopOffset);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween safe mode: a tween was killed because its value could not be set: " + e.Message);
                KillSilently();
                return false;
            }
        }

        internal bool SafeStartup()
        {
            if (TargetIsGone)
            {
                KillSilently();
                return false;
            }
            try
            {
                Startup();
                startupDone = true;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween safe mode: a tween was killed because its start value could not be read: " + e.Message);
                KillSilently();
                return false;
            }
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // Like an exception in a script's message: recorded and logged, and the frame goes on.
                Player.Report(e);
            }
        }

        // ---- value helpers shared by the concrete tweens (exact at 0 and 1) ----

        internal static float Lerp(float a, float b, float t)
        {
            if (t == 0f)
            {
                return a;
            }
            if (t == 1f)
            {
                return b;
            }
            return a + (b - a) * t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        }

        internal static Vector3 Add(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        internal static Vector3 Sub(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        internal static Vector3 Scale(Vector3 a, float k)
        {
            return new Vector3(a.x * k, a.y * k, a.z * k);
        }
    }

    /// <summary>A tween that drives one value. From sets its start value.</summary>
    public abstract class Tweener : Tween
    {
        internal bool fromSet;

        internal Tweener(object target, float duration, Ease defaultEase) : base(target, duration, defaultEase)
        {
        }

        /// <summary>
        /// Starts the tween from the given value instead of the current one (on an axis tween such as
        /// DOMoveX, only that axis); with setImmediately the target takes the start value at once.
        /// </summary>
        public Tweener From(float fromValue, bool setImmediately = true)
        {
            if (CanSetFrom() && SetStartFrom(fromValue))
            {
                AfterFrom(setImmediately);
            }
            return this;
        }

        /// <summary>As From(float), with a vector start value (on an axis tween only that axis counts).</summary>
        public Tweener From(Vector3 fromValue, bool setImmediately = true)
        {
            if (CanSetFrom() && SetStartFrom(fromValue))
            {
                AfterFrom(setImmediately);
            }
            return this;
        }

        /// <summary>DOTween's plain From(): the current value becomes the end, the end value the start.</summary>
        internal void FromEndValue(bool relative)
        {
            if (CanSetFrom() && SwapToFrom(relative))
            {
                AfterFrom(true);
            }
        }

        internal virtual bool SetStartFrom(float fromValue)
        {
            Debug.LogWarning("DOTween: From(float) is not supported by this tween");
            return false;
        }

        internal virtual bool SetStartFrom(Vector3 fromValue)
        {
            Debug.LogWarning("DOTween: From(Vector3) is not supported by this tween");
            return false;
        }

        internal virtual bool SwapToFrom(bool relative)
        {
            Debug.LogWarning("DOTween: From is not supported by this tween");
            return false;
        }

        private bool CanSetFrom()
        {
            if (!active)
            {
                return false;
            }
            if (startupDone)
            {
                Debug.LogWarning("DOTween: From must be set before the tween starts");
                return false;
            }
            return true;
        }

        private void AfterFrom(bool setImmediately)
        {
            fromSet = true;
            if (setImmediately)
            {
                SafeApplyProgress(0f, 0);
            }
        }
    }

    /// <summary>A composite tween. Here: the jumps made by DOJump and DOLocalJump.</summary>
    public abstract class Sequence : Tween
    {
        internal Sequence(object target, float duration) : base(target, duration, Ease.Linear)
        {
        }
    }
}
