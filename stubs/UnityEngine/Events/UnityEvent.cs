// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): runtime listeners that Invoke really calls, in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unlike Unity, there is no RemoveListener and no persistent, inspector-set listeners; only
    /// runtime listeners added in code exist.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            _listeners.Clear();
        }

        protected void AddDelegate(Delegate listener)
        {
            if (listener != null)
            {
                _listeners.Add(listener);
            }
        }

        protected Delegate[] Snapshot()
        {
            return _listeners.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddDelegate(call);
        }

        public void Invoke()
        {
            foreach (var listener in Snapshot())
            {
                ((UnityAction)listener)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddDelegate(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var listener in Snapshot())
            {
                ((UnityAction<T0>)listener)(arg0);
            }
        }
    }
}
