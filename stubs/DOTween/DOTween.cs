// Stand-in for DG.Tweening.DOTween (DOTween): the static entry (Sequence, Kill) and the manager that advances every
// live tween once a frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            // In this stub a null targetOrId kills every active top-level tween, where DOTween
            // returns 0. Tweens match here only by their target, not by DOTween's id.
            return TweenManager.ForEach(t => Equals(t._target, targetOrId) || targetOrId == null, t => t.KillNow(complete));
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        internal static void Add(Tween tween)
        {
            _tweens.Add(tween);
            PlayerLoop.OnUpdate -= Update;
            PlayerLoop.OnUpdate += Update;
        }

        // A new start of the game (PlayerLoop.Reset) has no tweens left from the last one.
        internal static void Clear()
        {
            _tweens.Clear();
        }

        internal static int ForEach(System.Predicate<Tween> match, System.Action<Tween> action)
        {
            int count = 0;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (tween._active && tween._parent == null && match(tween))
                {
                    action(tween);
                    count++;
                }
            }
            return count;
        }

        private static void Update()
        {
            float scaled = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween._active || tween._parent != null)
                {
                    continue;
                }
                if (tween.TargetGone())
                {
                    tween.Deactivate();
                    continue;
                }
                tween.Advance(tween._independentUpdate ? unscaled : scaled);
            }
            _tweens.RemoveAll(t => !t._active || t._parent != null);
        }
    }
}
