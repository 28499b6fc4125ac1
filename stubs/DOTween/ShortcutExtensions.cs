// Stand-in for DG.Tweening.ShortcutExtensions and DOTweenModuleUI (DOTween): the DO... shortcuts on Unity objects
// that the game calls; each makes a tween whose target is that object.
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.position, v => target.position = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.x, x => target.position = With(target.position, 0, Snap(x, snapping)),
                endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.position.y, y => target.position = With(target.position, 1, Snap(y, snapping)),
                endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(target, () => target.localPosition, v => target.localPosition = Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Float(target, () => target.localPosition.z,
                z => target.localPosition = With(target.localPosition, 2, Snap(z, snapping)), endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.Fast)
            {
                return Rotation(target, Quaternion.Euler(endValue), duration, null);
            }
            Tweener tween = Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration);
            // For RotateMode.WorldAxisAdd and LocalAxisAdd this stub treats both modes alike: it
            // adds endValue to the starting world Euler angles and lerps the angles. DOTween
            // instead turns the transform about the world axes or about its own local axes, so the
            // result can differ when more than one axis turns.
            return mode == RotateMode.FastBeyond360 ? tween : tween.SetRelative();
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration,
            AxisConstraint axisConstraint = AxisConstraint.None, Vector3? up = null)
        {
            return Rotation(target, Quaternion.identity, duration, start =>
            {
                Vector3 direction = towards - target.position;
                if ((axisConstraint & AxisConstraint.X) != 0)
                {
                    direction.x = 0f;
                }
                if ((axisConstraint & AxisConstraint.Y) != 0)
                {
                    direction.y = 0f;
                }
                if ((axisConstraint & AxisConstraint.Z) != 0)
                {
                    direction.z = 0f;
                }
                return direction.sqrMagnitude < 1e-10f ? start : Quaternion.LookRotation(direction, up ?? Vector3.up);
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            int count = Math.Max(2, (int)(vibrato * duration));
            var points = new Vector3[count + 1];
            Vector3 direction = Vector3.up;
            for (int i = 0; i < count; i++)
            {
                direction = Quaternion.Euler(Random.Range(-randomness, randomness), Random.Range(-randomness, randomness),
                    Random.Range(-randomness, randomness)) * -direction;
                points[i + 1] = direction * (strength * (fadeOut ? 1f - i / (float)count : 1f));
            }
            points[count] = Vector3.zero;
            Tweener tween = new ValueTweener<Vector3>(() => target.localPosition, v => target.localPosition = Snap(v, snapping),
                Vector3.zero, duration, (start, end, t) => start + Sample(points, t), null);
            tween._ease = Ease.Linear;
            tween._target = target;
            return tween;
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DORewind(this Component target)
        {
            return TweenManager.ForEach(t => Equals(t._target, target), t =>
            {
                t.Goto(0f);
                t.Pause();
            });
        }

        public static int DOPause(this Component target)
        {
            return TweenManager.ForEach(t => Equals(t._target, target) && t._playing, t => t.Pause());
        }

        public static int DOPlay(this Component target)
        {
            return TweenManager.ForEach(t => Equals(t._target, target) && !t._playing, t => t.Play());
        }

        public static int DOTogglePause(this Component target)
        {
            return TweenManager.ForEach(t => Equals(t._target, target), t => t.TogglePause());
        }

        private static Tweener Vector(object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new ValueTweener<Vector3>(getter, setter, endValue, duration, Vector3.LerpUnclamped, (a, b) => a + b)
                .SetTarget(target);
        }

        private static Tweener Float(object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new ValueTweener<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b)
                .SetTarget(target);
        }

        private static Tweener Rotation(Transform target, Quaternion endValue, float duration, Func<Quaternion, Quaternion> endFromStart)
        {
            return new ValueTweener<Quaternion>(() => target.rotation, q => target.rotation = q, endValue, duration,
                Quaternion.SlerpUnclamped, (a, b) => a * b, endFromStart).SetTarget(target);
        }

        private static Vector3 Sample(Vector3[] points, float t)
        {
            float position = Mathf.Clamp01(t) * (points.Length - 1);
            int index = Math.Min((int)position, points.Length - 2);
            return Vector3.LerpUnclamped(points[index], points[index + 1], position - index);
        }

        private static Vector3 With(Vector3 v, int axis, float value)
        {
            return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? Mathf.Round(value) : value;
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }
    }
}
