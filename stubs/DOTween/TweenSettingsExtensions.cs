// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the chained settings of tweens (ease, loops, update mode,
// callbacks) and the building of sequences.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return Set(t, x =>
            {
                x._ease = ease;
                x._curve = null;
            });
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            return Set(t, x => x._curve = animCurve);
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // DOTween ignores SetLoops once the tween has started, but this stub applies it at any
            // time while the tween is active.
            return Set(t, x => x._loops = loops == 0 ? 1 : loops);
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return Set(t, x => x._independentUpdate = isIndependentUpdate);
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return Set(t, x => x._relative = true);
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            return Set(t, x => x._target = target);
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onStepComplete = action);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onComplete = action);
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return Set(s, x => x.Add(t, null));
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            return Set(s, x => x._duration += Math.Max(0f, interval));
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return Set(s, x => x.Add(null, callback));
        }

        private static T Set<T>(T t, Action<T> change) where T : Tween
        {
            if (t != null && t._active)
            {
                change(t);
            }
            return t;
        }
    }
}
