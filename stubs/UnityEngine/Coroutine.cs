// Stand-in for UnityEngine.Coroutine (Unity engine): one running IEnumerator, advanced by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        internal readonly IEnumerator _routine;
        internal string _methodName;
        internal bool _done;
        private object _wait;
        private double _resumeAt;
        private int _frame;
        private readonly List<Coroutine> _waiters = new List<Coroutine>();

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            _owner = owner;
            _routine = routine;
            _methodName = methodName;
        }

        internal enum Phase
        {
            Fixed,
            Update,
            EndOfFrame
        }

        internal bool Ready(Phase phase)
        {
            switch (_wait)
            {
                case Coroutine c:
                    return c._done;
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame;
                case WaitForSeconds _:
                    return phase == Phase.Update && Time.frameCount > _frame && Time._time >= _resumeAt - 1e-6;
                case WaitForSecondsRealtime _:
                    return phase == Phase.Update && Time.frameCount > _frame && Time._realtime >= _resumeAt - 1e-6;
                case CustomYieldInstruction y:
                    return phase == Phase.Update && Time.frameCount > _frame && !y.keepWaiting;
                case AsyncOperation op:
                    return phase == Phase.Update && op.isDone;
                default:
                    return phase == Phase.Update && Time.frameCount > _frame;
            }
        }

        internal void Stop()
        {
            _done = true;
            if (_wait is Coroutine inner) inner._waiters.Remove(this);
        }

        internal void Advance()
        {
            while (!_done)
            {
                bool more;
                try
                {
                    more = _routine.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                }

                if (!more)
                {
                    Finish();
                    return;
                }

                _wait = _routine.Current;
                _frame = Time.frameCount;
                if (_wait is WaitForSeconds ws) _resumeAt = Time._time + ws._seconds;
                else if (_wait is WaitForSecondsRealtime wr) _resumeAt = Time._realtime + wr.waitTime;
                else if (_wait is IEnumerator nested && !(_wait is CustomYieldInstruction))
                {
                    var inner = new Coroutine(_owner, nested, null);
                    PlayerLoop.AddCoroutine(inner);
                    _wait = inner;
                    inner.Advance();
                }

                if (_wait is Coroutine c)
                {
                    if (!c._done)
                    {
                        c._waiters.Add(this);
                        return;
                    }

                    continue;
                }

                return;
            }
        }

        private void Finish()
        {
            _done = true;
            foreach (Coroutine w in _waiters.ToArray())
            {
                if (!w._done) w.Advance();
            }

            _waiters.Clear();
        }
    }
}
