// Stand-in for DOTween (DG.Tweening): the Transform shortcuts (DOMove, DOScale, DORotate, DOJump, DOPath ...)
// and DOKill on a component.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Tween shortcuts on a Transform; each tween's target is that Transform.</summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Position(target, endValue, duration, 0, snapping, false);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, new Vector3(endValue, 0f, 0f), duration, 1, snapping, false);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, new Vector3(0f, endValue, 0f), duration, 2, snapping, false);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Position(target, endValue, duration, 0, snapping, true);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, new Vector3(endValue, 0f, 0f), duration, 1, snapping, true);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Position(target, new Vector3(0f, endValue, 0f), duration, 2, snapping, true);
        }

        /// <summary>Scales uniformly to endValue on all three axes.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(endValue, endValue, endValue), duration, 0);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Scale(target, endValue, duration, 0);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Scale(target, new Vector3(0f, endValue, 0f), duration, 2);
        }

        /// <summary>Rotates (world rotation) to the given Euler angles.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new RotationTweener(target, endValue, duration, mode, false);
        }

        /// <summary>Rotates (local rotation) to the given Euler angles.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new RotationTweener(target, endValue, duration, mode, true);
        }

        /// <summary>Jumps (world position) to endValue with numJumps hops of height jumpPower.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return new JumpSequence(target, endValue, jumpPower, numJumps, duration, snapping, false);
        }

        /// <summary>Jumps (local position) to endValue with numJumps hops of height jumpPower.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return new JumpSequence(target, endValue, jumpPower, numJumps, duration, snapping, true);
        }

        /// <summary>
        /// Moves (world position) through the waypoints, starting from the position the target has when
        /// the tween starts. The mode and gizmo colour only matter to orientation and the editor.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return new PathTweener(target, path, duration, pathType, resolution);
        }

        /// <summary>Rotates by byValue (relative), adding to whatever else rotates the target.</summary>
        public static Tweener DOBlendableRotateBy(this Transform target, Vector3 byValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new BlendableRotateTweener(target, byValue, duration, mode);
        }

        /// <summary>Shakes the local rotation around its start value, and ends exactly there.</summary>
        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10,
            float randomness = 90, bool fadeOut = true)
        {
            return new ShakeRotationTweener(target, duration, strength, vibrato, randomness, fadeOut);
        }

        /// <summary>Kills the tweens whose target is this component (completing them first if asked); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.KillByTarget(target, complete);
        }

        private static Tweener Position(Transform target, Vector3 endValue, float duration, int axis, bool snapping, bool local)
        {
            if (local)
            {
                return new Vector3Tweener(target, () => target.localPosition, v => target.localPosition = v, endValue,
                    duration, axis, snapping);
            }
            return new Vector3Tweener(target, () => target.position, v => target.position = v, endValue, duration, axis,
                snapping);
        }

        private static Tweener Scale(Transform target, Vector3 endValue, float duration, int axis)
        {
            return new Vector3Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration, axis,
                false);
        }
    }
}
