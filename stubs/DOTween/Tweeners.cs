// Stand-in for DOTween (DG.Tweening): the concrete tweens behind DOTween.To and the shortcuts
// (float, vector, color, rotation, blendable rotation, shake, path and jump).
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A float through a getter and a setter (DOTween.To).</summary>
    internal sealed class FloatTweener : Tweener
    {
        private readonly DOGetter<float> getter;
        private readonly DOSetter<float> setter;
        private float start;
        private float end;

        internal FloatTweener(object target, DOGetter<float> getter, DOSetter<float> setter, float end, float duration)
            : base(target, duration, Ease.OutQuad)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }

        internal override void Startup()
        {
            if (!fromSet)
            {
                start = getter();
            }
            if (isRelative)
            {
                end = start + end;
            }
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            float v = Lerp(start, end, eased);
            if (loopOffset != 0)
            {
                v += (end - start) * loopOffset;
            }
            setter(v);
        }

        internal override bool SetStartFrom(float fromValue)
        {
            start = fromValue;
            return true;
        }

        internal override bool SwapToFrom(bool relative)
        {
            float current = getter();
            start = relative ? current + end : end;
            end = current;
            return true;
        }
    }

    /// <summary>
    /// A Vector3 through a getter and a setter (positions, scales, anchored positions). With an axis
    /// (1 = x, 2 = y, 3 = z) only that component is driven and the others stay as they are.
    /// </summary>
    internal sealed class Vector3Tweener : Tweener
    {
        private readonly DOGetter<Vector3> getter;
        private readonly DOSetter<Vector3> setter;
        private readonly int axis;
        private readonly bool snapping;
        private Vector3 start;
        private Vector3 end;

        internal Vector3Tweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 end,
            float duration, int axis, bool snapping)
            : base(target, duration, Ease.OutQuad)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.axis = axis;
            this.snapping = snapping;
        }

        internal override void Startup()
        {
            if (!fromSet)
            {
                start = getter();
            }
            if (isRelative)
            {
                end = Add(start, end);
            }
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            Vector3 v = Lerp(start, end, eased);
            if (loopOffset != 0)
            {
                v = Add(v, Scale(Sub(end, start), loopOffset));
            }
            if (axis != 0)
            {
                Vector3 current = getter();
                float c = axis == 1 ? v.x : (axis == 2 ? v.y : v.z);
                v = new Vector3(axis == 1 ? c : current.x, axis == 2 ? c : current.y, axis == 3 ? c : current.z);
            }
            if (snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }
            setter(v);
        }

        internal override bool SetStartFrom(float fromValue)
        {
            start = new Vector3(fromValue, fromValue, fromValue);
            return true;
        }

        internal override bool SetStartFrom(Vector3 fromValue)
        {
            start = fromValue;
            return true;
        }

        internal override bool SwapToFrom(bool relative)
        {
            Vector3 current = getter();
            start = relative ? Add(current, end) : end;
            end = current;
            return true;
        }
    }

    /// <summary>A Color through a getter and a setter; alphaOnly drives only the alpha (DOFade).</summary>
    internal sealed class ColorTweener : Tweener
    {
        private readonly DOGetter<Color> getter;
        private readonly DOSetter<Color> setter;
        private readonly bool alphaOnly;
        private Color start;
        private Color end;

        internal ColorTweener(object target, DOGetter<Color> getter, DOSetter<Color> setter, Color end, float duration,
            bool alphaOnly)
            : base(target, duration, Ease.OutQuad)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.alphaOnly = alphaOnly;
        }

        internal override void Startup()
        {
            if (!fromSet)
            {
                start = getter();
            }
            if (isRelative)
            {
                end = new Color(start.r + end.r, start.g + end.g, start.b + end.b, start.a + end.a);
            }
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            float a = Lerp(start.a, end.a, eased) + (end.a - start.a) * loopOffset;
            if (alphaOnly)
            {
                Color current = getter();
                setter(new Color(current.r, current.g, current.b, a));
                return;
            }
            setter(new Color(
                Lerp(start.r, end.r, eased) + (end.r - start.r) * loopOffset,
                Lerp(start.g, end.g, eased) + (end.g - start.g) * loopOffset,
                Lerp(start.b, end.b, eased) + (end.b - start.b) * loopOffset,
                a));
        }

        internal override bool SetStartFrom(float fromValue)
        {
            if (!alphaOnly)
            {
                return base.SetStartFrom(fromValue);
            }
            start = new Color(0f, 0f, 0f, fromValue);
            return true;
        }

        internal override bool SwapToFrom(bool relative)
        {
            Color current = getter();
            start = relative
                ? new Color(current.r + end.r, current.g + end.g, current.b + end.b, current.a + end.a)
                : end;
            end = current;
            return true;
        }
    }

    /// <summary>DORotate and DOLocalRotate: Euler angles reached in the way the RotateMode says.</summary>
    internal sealed class RotationTweener : Tweener
    {
        private readonly Transform transform;
        private readonly bool local;
        private readonly RotateMode mode;
        private readonly Vector3 endValue;
        private Quaternion startRotation;
        private Vector3 startEuler;
        private Vector3 change;
        private Vector3 finalEuler;

        internal RotationTweener(Transform transform, Vector3 endValue, float duration, RotateMode mode, bool local)
            : base(transform, duration, Ease.OutQuad)
        {
            this.transform = transform;
            this.endValue = endValue;
            this.mode = mode;
            this.local = local;
        }

        internal override void Startup()
        {
            startRotation = local ? transform.localRotation : transform.rotation;
            startEuler = startRotation.eulerAngles;
            if (isRelative || mode == RotateMode.WorldAxisAdd || mode == RotateMode.LocalAxisAdd)
            {
                change = endValue;
                finalEuler = Add(startEuler, endValue);
            }
            else if (mode == RotateMode.FastBeyond360)
            {
                change = Sub(endValue, startEuler);
                finalEuler = endValue;
            }
            else
            {
                change = new Vector3(Shortest(startEuler.x, endValue.x), Shortest(startEuler.y, endValue.y),
                    Shortest(startEuler.z, endValue.z));
                finalEuler = endValue;
            }
        }

        private static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return d;
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            Vector3 euler = eased == 1f ? finalEuler : Add(startEuler, Scale(change, eased));
            if (eased == 0f)
            {
                euler = startEuler;
            }
            if (loopOffset != 0)
            {
                euler = Add(euler, Scale(change, loopOffset));
            }
            Quaternion q;
            if (mode == RotateMode.WorldAxisAdd && !isRelative)
            {
                Vector3 part = Sub(euler, startEuler);
                q = Quaternion.Euler(part.x, part.y, part.z) * startRotation;
            }
            else if (mode == RotateMode.LocalAxisAdd && !isRelative)
            {
                Vector3 part = Sub(euler, startEuler);
                q = startRotation * Quaternion.Euler(part.x, part.y, part.z);
            }
            else
            {
                q = Quaternion.Euler(euler.x, euler.y, euler.z);
            }
            if (local)
            {
                transform.localRotation = q;
            }
            else
            {
                transform.rotation = q;
            }
        }
    }

    /// <summary>DOBlendableRotateBy: adds to the rotation whatever part of byValue is due since the last frame.</summary>
    internal sealed class BlendableRotateTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3 byValue;
        private readonly RotateMode mode;
        private Vector3 applied;

        internal BlendableRotateTweener(Transform transform, Vector3 byValue, float duration, RotateMode mode)
            : base(transform, duration, Ease.OutQuad)
        {
            this.transform = transform;
            this.byValue = byValue;
            this.mode = mode;
            isRelative = true;
        }

        internal override void Startup()
        {
            applied = new Vector3(0f, 0f, 0f);
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            Vector3 wanted = Scale(byValue, eased + loopOffset);
            Vector3 step = Sub(wanted, applied);
            applied = wanted;
            Quaternion delta = Quaternion.Euler(step.x, step.y, step.z);
            if (mode == RotateMode.LocalAxisAdd)
            {
                transform.rotation = transform.rotation * delta;
            }
            else
            {
                transform.rotation = delta * transform.rotation;
            }
        }
    }

    /// <summary>DOShakeRotation: random offsets around the start (local) rotation, ending exactly there.</summary>
    internal sealed class ShakeRotationTweener : Tweener
    {
        private readonly Transform transform;
        private readonly float strength;
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool fadeOut;
        private Quaternion startRotation;
        private Vector3 startEuler;
        private Vector3[] offsets;

        internal ShakeRotationTweener(Transform transform, float duration, float strength, int vibrato, float randomness,
            bool fadeOut)
            : base(transform, duration, Ease.Linear)
        {
            this.transform = transform;
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = randomness;
            this.fadeOut = fadeOut;
        }

        internal override void Startup()
        {
            startRotation = transform.localRotation;
            startEuler = startRotation.eulerAngles;
            int shakes = (int)(vibrato * duration);
            if (shakes < 2)
            {
                shakes = 2;
            }
            offsets = new Vector3[shakes + 1];
            offsets[0] = new Vector3(0f, 0f, 0f);
            offsets[shakes] = new Vector3(0f, 0f, 0f);
            // Each shake swings to the other side, its direction varied by up to `randomness` degrees.
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 1; i < shakes; i++)
            {
                float amount = fadeOut ? strength * (1f - (float)i / shakes) : strength;
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                double rad = angle * Math.PI / 180.0;
                float c = (float)Math.Cos(rad);
                float s = (float)Math.Sin(rad);
                offsets[i] = new Vector3(amount * c, amount * s, amount * (c + s) * 0.5f);
            }
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            if (eased <= 0f || eased >= 1f)
            {
                transform.localRotation = startRotation;
                return;
            }
            int segments = offsets.Length - 1;
            float pos = eased * segments;
            int i = (int)Math.Floor(pos);
            float f = pos - i;
            Vector3 offset = Lerp(offsets[i], offsets[i + 1], f);
            Vector3 e = Add(startEuler, offset);
            transform.localRotation = Quaternion.Euler(e.x, e.y, e.z);
        }
    }

    /// <summary>
    /// DOPath: moves the (world) position through the waypoints, starting from where the target is when
    /// the tween starts, at constant speed along the path. CatmullRom curves through the points;
    /// Linear uses straight segments.
    /// </summary>
    internal sealed class PathTweener : Tweener
    {
        private readonly Transform transform;
        private readonly Vector3[] waypoints;
        private readonly PathType pathType;
        private readonly int resolution;
        private Vector3[] points;
        private readonly List<float> sampleT = new List<float>();
        private readonly List<float> sampleLength = new List<float>();
        private float totalLength;
        /// <summary>
        /// Recorded by SetLookAt and never read by this tweener, so the target keeps its rotation
        /// while it moves along the path. DOTween's SetLookAt, by contrast, turns the target toward
        /// the path ahead.
        /// </summary>
        internal float lookAhead = -1f;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType pathType, int resolution)
            : base(transform, duration, Ease.OutQuad)
        {
            this.transform = transform;
            this.waypoints = waypoints == null ? new Vector3[0] : (Vector3[])waypoints.Clone();
            this.pathType = pathType;
            this.resolution = resolution < 1 ? 1 : resolution;
        }

        internal override void Startup()
        {
            points = new Vector3[waypoints.Length + 1];
            points[0] = transform.position;
            Array.Copy(waypoints, 0, points, 1, waypoints.Length);
            sampleT.Clear();
            sampleLength.Clear();
            int segments = points.Length - 1;
            int perSegment = pathType == PathType.CatmullRom ? resolution * 4 : 1;
            Vector3 previous = points[0];
            totalLength = 0f;
            sampleT.Add(0f);
            sampleLength.Add(0f);
            for (int s = 0; s < segments; s++)
            {
                for (int k = 1; k <= perSegment; k++)
                {
                    float t = s + (float)k / perSegment;
                    Vector3 p = PointAt(t);
                    totalLength += Distance(previous, p);
                    previous = p;
                    sampleT.Add(t);
                    sampleLength.Add(totalLength);
                }
            }
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dy = a.y - b.y;
            float dz = a.z - b.z;
            return (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        /// <summary>The point at a path parameter: the integer part is the segment.</summary>
        private Vector3 PointAt(float t)
        {
            int last = points.Length - 1;
            if (last <= 0)
            {
                return points[0];
            }
            int i = (int)Math.Floor(t);
            if (i >= last)
            {
                return points[last];
            }
            if (i < 0)
            {
                return points[0];
            }
            float u = t - i;
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            if (pathType != PathType.CatmullRom)
            {
                return Lerp(p1, p2, u);
            }
            Vector3 p0 = i > 0 ? points[i - 1] : p1;
            Vector3 p3 = i + 2 <= last ? points[i + 2] : p2;
            return new Vector3(CatmullRom(p0.x, p1.x, p2.x, p3.x, u), CatmullRom(p0.y, p1.y, p2.y, p3.y, u),
                CatmullRom(p0.z, p1.z, p2.z, p3.z, u));
        }

        private static float CatmullRom(float p0, float p1, float p2, float p3, float u)
        {
            float u2 = u * u;
            float u3 = u2 * u;
            return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
                + (3f * p1 - p0 - 3f * p2 + p3) * u3);
        }

        /// <summary>The point at a fraction of the path's length.</summary>
        private Vector3 PointAtFraction(float fraction)
        {
            int last = points.Length - 1;
            if (fraction <= 0f)
            {
                return points[0];
            }
            if (fraction >= 1f || totalLength <= 0f)
            {
                return points[last];
            }
            float wanted = fraction * totalLength;
            int lo = 0;
            int hi = sampleLength.Count - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (sampleLength[mid] < wanted)
                {
                    lo = mid;
                }
                else
                {
                    hi = mid;
                }
            }
            float span = sampleLength[hi] - sampleLength[lo];
            float f = span > 0f ? (wanted - sampleLength[lo]) / span : 0f;
            return PointAt(sampleT[lo] + (sampleT[hi] - sampleT[lo]) * f);
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            Vector3 p = PointAtFraction(eased);
            if (loopOffset != 0)
            {
                p = Add(p, Scale(Sub(points[points.Length - 1], points[0]), loopOffset));
            }
            transform.position = p;
        }
    }

    /// <summary>DOJump and DOLocalJump: straight to the end value, with numJumps hops of height jumpPower on y.</summary>
    internal sealed class JumpSequence : Sequence
    {
        private readonly Transform transform;
        private readonly Vector3 endValue;
        private readonly float jumpPower;
        private readonly int numJumps;
        private readonly bool snapping;
        private readonly bool local;
        private Vector3 start;

        internal JumpSequence(Transform transform, Vector3 endValue, float jumpPower, int numJumps, float duration,
            bool snapping, bool local)
            : base(transform, duration)
        {
            this.transform = transform;
            this.endValue = endValue;
            this.jumpPower = jumpPower;
            this.numJumps = numJumps < 1 ? 1 : numJumps;
            this.snapping = snapping;
            this.local = local;
        }

        internal override void Startup()
        {
            start = local ? transform.localPosition : transform.position;
        }

        internal override void ApplyProgress(float eased, int loopOffset)
        {
            Vector3 v = Lerp(start, endValue, eased);
            if (loopOffset != 0)
            {
                v = Add(v, Scale(Sub(endValue, start), loopOffset));
            }
            if (eased > 0f && eased < 1f)
            {
                float hops = eased * numJumps;
                float f = hops - (float)Math.Floor(hops);
                v = new Vector3(v.x, v.y + jumpPower * 4f * f * (1f - f), v.z);
            }
            if (snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }
            if (local)
            {
                transform.localPosition = v;
            }
            else
            {
                transform.position = v;
            }
        }
    }
}
