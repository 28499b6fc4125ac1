/*
 * Generic observable with a uid, a current Value and an Update event carrying T.
 */
using System;

namespace Observer.Interfaces
{
    public interface IObserverLite<T>
    {
        string Uid { get; }
        T Value { get; }

        event Action<T> Update;
    }
}
