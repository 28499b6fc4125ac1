/*
 * Holds a value under a string id and raises Update with each new value. Once Listen has supplied
 * the level-unload signal and a removal callback, Dispose runs on unload: it drops all
 * subscribers, calls the callback with the id and unsubscribes itself from the signal.
 */
using System;
using LoadLevelManager.Signals;
using Observer.Interfaces;

namespace Observer.Models
{
    public class Observable<T> : IObserverLite<T>
    {
        /// <summary>
        /// The empty default handler keeps Update non-null until Dispose sets it to null; the
        /// null-conditional in SetValue covers the case after that.
        /// </summary>
        public event Action<T> Update = a => { };

        public readonly bool DisposeInNewScene;
        private UnloadLevel _unloadLevel;
        private Remove<T> _remove;

        public string Uid { get; private set; }

        public T Value { get; private set; }

        public Observable(string uid, bool disposeInNewScene = true)
        {
            DisposeInNewScene = disposeInNewScene;
            Uid = uid;
            Value = default;
        }

        public void SetValue(T value)
        {
            Value = value;
            Update?.Invoke(Value);
        }

        public void Listen(UnloadLevel unloadLevel, Remove<T> remove)
        {
            _remove = remove;
            _unloadLevel = unloadLevel;
            _unloadLevel.Listen(Dispose);
        }

        public delegate void Remove<T1>(string uid);

        public void Dispose()
        {
            // Dispose needs Listen to have run first, since it calls _remove and unlistens
            // _unloadLevel.
            Update = null;
            _remove(Uid);
            _unloadLevel.Unlisten(Dispose);
        }
    }
}
