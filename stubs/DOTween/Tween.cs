// Stand-in for DG.Tweening.Tween (DOTween): the base of tweeners and sequences. It keeps the settings (loops, ease,
// update mode, callbacks) and moves its time forward frame by frame, firing the callbacks at their moments.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal const float Epsilon = 1e-5f;

        internal object _target;
        internal float _duration;
        internal int _loops = 1;
        internal Ease _ease = Ease.OutQuad;
        internal AnimationCurve _curve;
        internal bool _independentUpdate;
        internal bool _relative;
        internal Sequence _parent;
        internal TweenCallback _onStepComplete;
        internal TweenCallback _onComplete;

        internal bool _active = true;
        internal bool _playing = true;
        internal bool _started;
        internal bool _complete;
        internal float _elapsed;
        internal int _loop;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal int Loops => _duration <= 0f ? 1 : _loops;

        internal float Span => _loops < 0 ? _duration : _duration * Loops;

        internal float Total => Loops < 0 ? float.PositiveInfinity : _duration * Loops;

        internal abstract void Startup();

        internal abstract void Apply(float position);

        internal abstract bool TargetGone();

        internal virtual void OnLoopRestart()
        {
        }

        internal float EasedFraction(float position)
        {
            float t = _duration > 0f ? position / _duration : 1f;
            return EaseCurves.Evaluate(_ease, _curve, t);
        }

        internal void Advance(float deltaTime)
        {
            if (!_active || !_playing || _complete)
            {
                return;
            }
            if (!EnsureStarted())
            {
                return;
            }
            Goto(_elapsed + deltaTime);
        }

        internal bool EnsureStarted()
        {
            if (!_started)
            {
                _started = true;
                Startup();
            }
            return _active;
        }

        internal void Goto(float to)
        {
            if (!EnsureStarted())
            {
                return;
            }
            int loops = Loops;
            bool end = loops >= 0 && to >= Total - Epsilon;
            int loop;
            float position;
            if (end)
            {
                to = Total;
                loop = loops - 1;
                position = _duration;
            }
            else
            {
                to = Math.Max(0f, to);
                loop = (int)((to + Epsilon) / _duration);
                position = Math.Max(0f, to - loop * _duration);
            }
            while (_loop < loop)
            {
                Apply(_duration);
                Fire(_onStepComplete);
                if (!_active)
                {
                    return;
                }
                _loop++;
                OnLoopRestart();
            }
            _loop = loop;
            _elapsed = to;
            Apply(position);
            if (!_active)
            {
                return;
            }
            if (!end)
            {
                _complete = false;
                return;
            }
            if (_complete)
            {
                return;
            }
            _complete = true;
            Fire(_onStepComplete);
            if (_active)
            {
                Fire(_onComplete);
            }
            if (_active && _parent == null)
            {
                KillNow(false);
            }
        }

        internal void CompleteNow()
        {
            if (!_active || _parent != null || Loops < 0)
            {
                return;
            }
            Goto(Total);
        }

        internal void KillNow(bool complete)
        {
            if (!_active || _parent != null)
            {
                return;
            }
            if (complete)
            {
                CompleteNow();
                if (!_active)
                {
                    return;
                }
            }
            Deactivate();
        }

        internal virtual void Deactivate()
        {
            _active = false;
            _playing = false;
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
