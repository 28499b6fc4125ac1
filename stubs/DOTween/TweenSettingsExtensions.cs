// Stand-in for DG.Tweening.TweenSettingsExtensions (DOTween): the chained settings of tweens (ease, loops, delay,
// update mode, callbacks) and the building of sequences.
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
            return Set(t, x => x._loops = loops == 0 ? 1 : loops);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            return Set(t, x =>
            {
                x._loops = loops == 0 ? 1 : loops;
                x._loopType = loopType;
            });
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            return Set(t, x => x._delay = Math.Max(0f, delay));
        }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            return Set(t, x => x._independentUpdate = isIndependentUpdate);
        }

        public static T SetAutoKill<T>(this T t) where T : Tween
        {
            return SetAutoKill(t, true);
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            return Set(t, x => x._autoKill = autoKillOnCompletion);
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            return SetRelative(t, true);
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            return Set(t, x => x._relative = isRelative);
        }

        public static T SetId<T>(this T t, object objectId) where T : Tween
        {
            return Set(t, x => x._id = objectId);
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            return Set(t, x => x._target = target);
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onStart = action);
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onPlay = action);
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onUpdate = action);
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onStepComplete = action);
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onComplete = action);
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            return Set(t, x => x._onKill = action);
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return Set(s, x => x.Add(x._duration, t, null));
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            return Set(s, x => x.Prepend(t));
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return Set(s, x => x.Add(x.LastInsert, t, null));
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return Set(s, x => x.Add(atPosition, t, null));
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            return Set(s, x => x._duration += Math.Max(0f, interval));
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return Set(s, x => x.Add(x._duration, null, callback));
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            return Set(s, x => x.Add(atPosition, null, callback));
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
