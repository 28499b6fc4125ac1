// Stand-in for DG.Tweening.Tweener (DOTween): a tween that moves one value from its start (read when it starts) to
// its end, through a getter and a setter.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal abstract void SetValue(float amount);

        internal override void Apply(float position)
        {
            float amount = EasedFraction(position);
            if (!TargetGone())
            {
                SetValue(amount);
            }
        }

        internal override bool TargetGone()
        {
            return _target is UnityEngine.Object o && o == null;
        }
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> _getter;
        private readonly Action<T> _setter;
        private readonly Func<T, T, float, T> _lerp;
        private readonly Func<T, T, T> _add;
        private readonly Func<T, T> _endFromStart;
        private readonly T _endValue;
        private T _start;
        private T _end;

        public ValueTweener(Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp,
            Func<T, T, T> add, Func<T, T> endFromStart = null)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _duration = Math.Max(0f, duration);
            _lerp = lerp;
            _add = add;
            _endFromStart = endFromStart;
        }

        internal override void Startup()
        {
            if (TargetGone())
            {
                return;
            }
            _start = _getter();
            if (_endFromStart != null)
            {
                _end = _endFromStart(_start);
            }
            else
            {
                _end = _relative && _add != null ? _add(_start, _endValue) : _endValue;
            }
        }

        internal override void SetValue(float amount)
        {
            _setter(_lerp(_start, _end, amount));
        }
    }
}
