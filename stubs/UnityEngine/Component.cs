// Stand-in for UnityEngine.Component (Unity engine): the part of a GameObject; forwards lookups to it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Component, this has no SendMessage or BroadcastMessage forwarding to the
    /// GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;
        internal bool _started;
        internal bool _enabledNow;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?._transform;

        public string tag
        {
            get => _gameObject.tag;
            set => _gameObject.tag = value;
        }

        public bool CompareTag(string t) => _gameObject.CompareTag(t);
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => _gameObject.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => _gameObject.TryGetComponent(out component);
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => _gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => _gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>() => _gameObject.GetComponentsInParent<T>();
    }
}
