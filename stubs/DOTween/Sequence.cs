// Stand-in for DG.Tweening.Sequence (DOTween): a tween that plays other tweens and callbacks placed on its own timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private readonly List<Item> _items = new List<Item>();
        private float _lastLocal = -1f;

        internal Sequence()
        {
            _ease = Ease.Linear;
        }

        // Appends at the end of the timeline.
        internal void Add(Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                if (tween._parent != null || !tween._active)
                {
                    return;
                }
                tween._parent = this;
                if (tween._loops < 0)
                {
                    tween._loops = 1;
                }
            }
            _items.Add(new Item { Position = _duration, Tween = tween, Callback = callback });
            if (tween != null)
            {
                _duration += tween.Span;
            }
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float position)
        {
            float local = _duration * EasedFraction(position);
            bool forward = local >= _lastLocal;
            float fired = local;
            for (int i = 0; i < _items.Count; i++)
            {
                Item item = _items[forward ? i : _items.Count - 1 - i];
                if (item.Tween == null)
                {
                    if (forward && item.Position > _lastLocal && item.Position <= local + Epsilon)
                    {
                        fired = Math.Max(fired, item.Position);
                        Fire(item.Callback);
                    }
                }
                else
                {
                    Move(item.Tween, local - item.Position);
                }
                if (!_active)
                {
                    return;
                }
            }
            _lastLocal = fired;
        }

        private static void Move(Tween tween, float time)
        {
            if (time < 0f)
            {
                if (tween._started && (tween._elapsed > 0f || tween._complete))
                {
                    tween.Goto(0f);
                }
                return;
            }
            if (time > tween.Span)
            {
                time = tween.Span;
            }
            if (!tween._started || time != tween._elapsed || tween._complete != (time >= tween.Span))
            {
                tween.Goto(time);
            }
        }

        internal override void OnLoopRestart()
        {
            for (int i = _items.Count - 1; i >= 0; i--)
            {
                Tween tween = _items[i].Tween;
                if (tween != null && tween._started)
                {
                    tween.Goto(0f);
                }
            }
            _lastLocal = -1f;
        }

        internal override bool TargetGone()
        {
            foreach (Item item in _items)
            {
                if (item.Tween != null && item.Tween.TargetGone())
                {
                    return true;
                }
            }
            return false;
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (Item item in _items)
            {
                item.Tween?.Deactivate();
            }
        }

        private sealed class Item
        {
            public float Position;
            public Tween Tween;
            public TweenCallback Callback;
        }
    }
}
