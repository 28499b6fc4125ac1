/*
 * Keeps one Observable per type and id in a dictionary keyed by type, whose values map ids to
 * boxed observables. RegisterObservable stores a new one, but on a duplicate id it swaps the
 * caller's reference for the stored instance. Observables marked DisposeInNewScene are hooked to
 * the unload signal, so they remove themselves on level unload. GetObserver creates and registers
 * one on first request, so all callers of the same type and id share one instance.
 */
using System;
using System.Collections.Generic;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Observer.Models;
using UnityEngine;
using ObserverDic = System.Collections.Generic.Dictionary<string, object>;
using TypeDic = System.Collections.Generic.Dictionary<System.Type, System.Collections.Generic.Dictionary<string, object>>;

namespace Observer
{
    public class ObserverManager
    {
        private readonly UnloadLevel _unLoadLevel;
        private TypeDic _typesObservable = new TypeDic();
        private Action _remove;

        public ObserverManager(UnloadLevel unLoadLevel)
        {
            _unLoadLevel = unLoadLevel;
        }

        public void RegisterObservable<T>(ref Observable<T> obj)
        {
            // The hook is added before the duplicate check, so a duplicate that gets swapped out
            // still listens for unload and will call Remove for the shared id.
            if (obj.DisposeInNewScene)
            {
                obj.Listen(_unLoadLevel, Remove<T>);
            }

            string uid = obj.Uid;
            if (_typesObservable.ContainsKey(typeof(T)))
            {
                ObserverDic observers = _typesObservable[typeof(T)];
                if (observers.ContainsKey(uid))
                {
                    Debug.LogWarning("[ObserverManager] Dublicate key added: " + uid);
                    // Through ref, the caller's variable is replaced with the stored instance.
                    obj = (Observable<T>) observers[uid];
                }
                else
                {
                    observers.Add(uid, obj);
                }
            }
            else
            {
                var observers = new ObserverDic {[uid] = obj,};
                _typesObservable.Add(typeof(T), observers);
            }
        }
        
        public IObserverLite<T> GetObserver<T>(string uid)
        {
            if (!_typesObservable.ContainsKey(typeof(T)) || !_typesObservable[typeof(T)].ContainsKey(uid))
            {
                Observable<T> observable = new Observable<T>(uid, true);
                RegisterObservable(ref observable);
            }
            
            // The cast holds because entries under typeof(T) are only added by
            // RegisterObservable<T> and are all Observable<T>.
            return (IObserverLite<T>) _typesObservable[typeof(T)][uid];
        }
        
        private void Remove<T>(string uid)
        {
            // Called from an Observable's Dispose when the level unloads.
            _typesObservable[typeof(T)].Remove(uid);
        }
    }
}
