// Stand-in for DOTween (DG.Tweening): the standard easing curves, as functions of normalized time.
using System;

namespace DG.Tweening
{
    /// <summary>Evaluates an Ease at a normalized time; 0 gives exactly 0 and 1 gives exactly 1.</summary>
    internal static class EaseCurves
    {
        /// <summary>
        /// Back eases here always use this fixed overshoot. In DOTween, SetEase can also take a
        /// custom overshoot value for Back eases.
        /// </summary>
        private const float BackOvershoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2.0);
        private const float Pi = (float)Math.PI;

        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.INTERNAL_Zero)
            {
                return 1f;
            }
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            switch (ease)
            {
                // In this stub, Unset always gives OutQuad. DOTween instead resolves Unset to its
                // configurable DOTween.defaultEaseType, which is OutQuad unless it has been
                // changed.
                case Ease.Unset:
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine:
                    return -((float)Math.Cos(Pi * t) - 1f) / 2f;
                case Ease.InQuad:
                    return t * t;
                case Ease.InOutQuad:
                    return InOutPower(t, 2);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return 1f - Pow(1f - t, 3);
                case Ease.InOutCubic:
                    return InOutPower(t, 3);
                case Ease.InQuart:
                    return Pow(t, 4);
                case Ease.OutQuart:
                    return 1f - Pow(1f - t, 4);
                case Ease.InOutQuart:
                    return InOutPower(t, 4);
                case Ease.InQuint:
                    return Pow(t, 5);
                case Ease.OutQuint:
                    return 1f - Pow(1f - t, 5);
                case Ease.InOutQuint:
                    return InOutPower(t, 5);
                case Ease.InExpo:
                    return (float)Math.Pow(2.0, 10.0 * t - 10.0);
                case Ease.OutExpo:
                    return 1f - (float)Math.Pow(2.0, -10.0 * t);
                case Ease.InOutExpo:
                    return t < 0.5f
                        ? (float)Math.Pow(2.0, 20.0 * t - 10.0) / 2f
                        : (2f - (float)Math.Pow(2.0, -20.0 * t + 10.0)) / 2f;
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1.0 - t * t);
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1.0 - (t - 1.0) * (t - 1.0));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - (float)Math.Sqrt(1.0 - 4.0 * t * t)) / 2f
                        : ((float)Math.Sqrt(1.0 - (2.0 - 2.0 * t) * (2.0 - 2.0 * t)) + 1f) / 2f;
                case Ease.InElastic:
                    return InElastic(t);
                case Ease.OutElastic:
                    return 1f - InElastic(1f - t);
                case Ease.InOutElastic:
                    return t < 0.5f ? InElastic(2f * t) / 2f : 1f - InElastic(2f - 2f * t) / 2f;
                case Ease.InBack:
                    return InBack(t, BackOvershoot);
                case Ease.OutBack:
                    return 1f - InBack(1f - t, BackOvershoot);
                case Ease.InOutBack:
                    {
                        float s = BackOvershoot * 1.525f;
                        return t < 0.5f ? InBack(2f * t, s) / 2f : 1f - InBack(2f - 2f * t, s) / 2f;
                    }
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.InOutBounce:
                    return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default:
                    // Linear.
                    return t;
            }
        }

        private static float Pow(float x, int n)
        {
            float r = 1f;
            for (int i = 0; i < n; i++)
            {
                r *= x;
            }
            return r;
        }

        private static float InOutPower(float t, int n)
        {
            if (t < 0.5f)
            {
                return Pow(2f * t, n) / 2f;
            }
            return 1f - Pow(2f - 2f * t, n) / 2f;
        }

        // Elastic with amplitude 1 and a period of 0.3 of the duration: a sine that grows as 2^(10(t-1)).
        private static float InElastic(float t)
        {
            if (t <= 0f)
            {
                return 0f;
            }
            if (t >= 1f)
            {
                return 1f;
            }
            const double period = 0.3;
            double s = period / 4.0;
            double u = t - 1.0;
            return (float)(-Math.Pow(2.0, 10.0 * u) * Math.Sin((u - s) * (2.0 * Math.PI) / period));
        }

        private static float InBack(float t, float s)
        {
            return t * t * ((s + 1f) * t - s);
        }

        private static float OutBounce(float t)
        {
            const float k = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return k * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return k * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return k * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return k * t * t + 0.984375f;
        }
    }
}
