// Stand-in for DG.Tweening.Ease, RotateMode and AxisConstraint (DOTween): the enums that the game names,
// with a small evaluator for every ease curve.
using System;
using UnityEngine;

namespace DG.Tweening
{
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
        InOutFlash
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd
    }

    [Flags]
    public enum AxisConstraint
    {
        None = 0,
        X = 2,
        Y = 4,
        Z = 8,
        W = 16
    }

    internal static class EaseCurves
    {
        private const float Back = 1.70158f;
        private const float Pi = (float)Math.PI;

        public static float Evaluate(Ease ease, AnimationCurve curve, float t)
        {
            if (curve != null)
            {
                return curve.length == 0 ? t : curve.Evaluate(t);
            }
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - Mathf.Cos(t * Pi / 2f);
                case Ease.OutSine: return Mathf.Sin(t * Pi / 2f);
                case Ease.InOutSine: return -(Mathf.Cos(Pi * t) - 1f) / 2f;
                // The flash eases do not blink in this stub: InFlash, OutFlash and InOutFlash
                // reuse the quad curves and Flash runs linear, while DOTween's flash eases swing
                // back and forth.
                case Ease.InQuad:
                case Ease.InFlash: return In(t, 2);
                // Unset gives OutQuad, which matches DOTween's default ease type; this stub has no
                // setting to change that default.
                case Ease.Unset:
                case Ease.OutQuad:
                case Ease.OutFlash: return Out(t, 2);
                case Ease.InOutQuad:
                case Ease.InOutFlash: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3);
                case Ease.OutCubic: return Out(t, 3);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4);
                case Ease.OutQuart: return Out(t, 4);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5);
                case Ease.OutQuint: return Out(t, 5);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f)
                    {
                        return t <= 0f ? 0f : 1f;
                    }
                    return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - Mathf.Sqrt(1f - t * t);
                case Ease.OutCirc: return Mathf.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1f - Mathf.Sqrt(1f - 4f * t * t)) / 2f
                        : (Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) / 2f;
                case Ease.InElastic: return 1f - OutElastic(1f - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InOutElastic:
                    return t < 0.5f ? (1f - OutElastic(1f - 2f * t)) / 2f : (1f + OutElastic(2f * t - 1f)) / 2f;
                case Ease.InBack: return InBack(t);
                case Ease.OutBack: return 1f - InBack(1f - t);
                case Ease.InOutBack: return t < 0.5f ? InBack(2f * t) / 2f : 1f - InBack(2f - 2f * t) / 2f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                case Ease.Flash: return t;
                default: return Out(t, 2);
            }
        }

        private static float In(float t, int power) => Mathf.Pow(t, power);

        private static float Out(float t, int power) => 1f - Mathf.Pow(1f - t, power);

        private static float InOut(float t, int power) => t < 0.5f ? In(2f * t, power) / 2f : 1f - In(2f - 2f * t, power) / 2f;

        private static float InBack(float t) => t * t * ((Back + 1f) * t - Back);

        private static float OutElastic(float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            return Mathf.Pow(2f, -10f * t) * Mathf.Sin((10f * t - 0.75f) * (2f * Pi / 3f)) + 1f;
        }

        private static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1f / d)
            {
                return n * t * t;
            }
            if (t < 2f / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
