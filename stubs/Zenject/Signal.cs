// Stand-in for the Zenject 5 signals (ISignalBase, ISignal, SignalBase, Signal<..., TDerived> with 0 to 4 parameters):
// a signal is an object that the container makes once per container (DeclareSignal); Listen adds a handler
// (twice is an error), Unlisten removes it (an unknown one is an error), Fire calls a copy of the handler list.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface ISignalBase
    {
        int NumListeners { get; }

        bool HasHandler { get; }
    }

    public interface ISignal : ISignalBase
    {
        void Fire();
    }

    public abstract class SignalBase : ISignalBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        public int NumListeners => _listeners.Count;

        /// <summary>
        /// HasHandler here is true as soon as any listener has been added with Listen, whereas
        /// Zenject answers it from its SignalManager, which holds the handlers bound with
        /// BindSignal.
        /// </summary>
        public bool HasHandler => _listeners.Count > 0;

        protected void AddListener(Delegate listener)
        {
            if (listener == null)
            {
                throw new ZenjectException("Tried to add a null listener to signal '" + GetType().Name + "'");
            }

            if (_listeners.Contains(listener))
            {
                throw new ZenjectException("Tried to add method '" + listener.Method.Name + "' to signal '" + GetType().Name
                    + "' but it has already been added");
            }

            _listeners.Add(listener);
        }

        protected void RemoveListener(Delegate listener)
        {
            if (!_listeners.Remove(listener))
            {
                throw new ZenjectException("Tried to remove method '" + listener?.Method.Name + "' from signal '" + GetType().Name
                    + "' without adding it first");
            }
        }

        protected bool IsListening(Delegate listener)
        {
            return _listeners.Contains(listener);
        }

        protected Delegate[] Listeners()
        {
            return _listeners.ToArray();
        }
    }

    public abstract class Signal<TDerived> : SignalBase, ISignal
        where TDerived : Signal<TDerived>
    {
        public void Listen(Action listener) => AddListener(listener);

        public void Unlisten(Action listener) => RemoveListener(listener);

        public bool Contains(Action listener) => IsListening(listener);

        public void Fire()
        {
            foreach (Action listener in Listeners())
            {
                listener();
            }
        }
    }

    public abstract class Signal<TParam1, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TDerived>
    {
        public void Listen(Action<TParam1> listener) => AddListener(listener);

        public void Unlisten(Action<TParam1> listener) => RemoveListener(listener);

        public bool Contains(Action<TParam1> listener) => IsListening(listener);

        public void Fire(TParam1 p1)
        {
            foreach (Action<TParam1> listener in Listeners())
            {
                listener(p1);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TParam2, TDerived>
    {
        public void Listen(Action<TParam1, TParam2> listener) => AddListener(listener);

        public void Unlisten(Action<TParam1, TParam2> listener) => RemoveListener(listener);

        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (Action<TParam1, TParam2> listener in Listeners())
            {
                listener(p1, p2);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TParam2, TParam3, TDerived>
    {
        public void Listen(Action<TParam1, TParam2, TParam3> listener) => AddListener(listener);

        public void Unlisten(Action<TParam1, TParam2, TParam3> listener) => RemoveListener(listener);

        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3)
        {
            foreach (Action<TParam1, TParam2, TParam3> listener in Listeners())
            {
                listener(p1, p2, p3);
            }
        }
    }

    public abstract class Signal<TParam1, TParam2, TParam3, TParam4, TDerived> : SignalBase
        where TDerived : Signal<TParam1, TParam2, TParam3, TParam4, TDerived>
    {
        public void Listen(Action<TParam1, TParam2, TParam3, TParam4> listener) => AddListener(listener);

        public void Unlisten(Action<TParam1, TParam2, TParam3, TParam4> listener) => RemoveListener(listener);

        public void Fire(TParam1 p1, TParam2 p2, TParam3 p3, TParam4 p4)
        {
            foreach (Action<TParam1, TParam2, TParam3, TParam4> listener in Listeners())
            {
                listener(p1, p2, p3, p4);
            }
        }
    }
}
