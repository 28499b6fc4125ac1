// Stand-in for UnityEngine.GameObject (Unity engine): components, active state, tags, Find.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal Transform _transform;
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _dontDestroyOnLoad;
        private string _tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, null)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false, components)
        {
        }

        internal GameObject(string name, bool asset, Type[] components)
        {
            this.name = name;
            _isAsset = asset;
            bool rect = components != null && components.Any(t => typeof(RectTransform).IsAssignableFrom(t));
            _transform = rect ? new RectTransform() : new Transform();
            _transform._gameObject = this;
            _components.Add(_transform);
            if (!asset) PlayerLoop.AddRoot(this);
            if (components == null) return;
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && !_isAsset && !_destroyed && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        /// <summary>
        /// Any layer number is kept here; Unity only accepts 0 to 31 and reports an error
        /// otherwise.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => _tag;
            // Any tag string is accepted here and null or empty becomes Untagged, while Unity
            // throws for a tag that is not defined.
            set => _tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// An undefined tag simply compares false here; Unity reports it as an error.
        /// </summary>
        public bool CompareTag(string t) => _tag == t;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            PlayerLoop.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => PlayerLoop.AddComponent(this, componentType, true);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in _components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }

            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => InChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => InChildren(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => InChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T), false);
        public Component GetComponentInParent(Type type, bool includeInactive) => InParents(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => InParents(typeof(T), false).Cast<T>().ToArray();

        internal IEnumerable<Component> InChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy && !_isAsset) yield break;
            if (_isAsset && !includeInactive && !_activeSelf) yield break;
            foreach (Component c in _components.ToArray())
            {
                if (type.IsInstanceOfType(c)) yield return c;
            }

            foreach (Transform child in _transform._children.ToArray())
            {
                foreach (Component c in child._gameObject.InChildren(type, includeInactive)) yield return c;
            }
        }

        internal IEnumerable<Component> InParents(Type type, bool includeInactive)
        {
            for (Transform t = _transform; t != null; t = t._parent)
            {
                if (!includeInactive && !t._gameObject._activeSelf) continue;
                foreach (Component c in t._gameObject._components.ToArray())
                {
                    if (type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool found = false;
            foreach (Component c in _components.ToArray())
            {
                for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length <= 1);
                    if (m == null) continue;
                    found = true;
                    PlayerLoop.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                    break;
                }
            }

            if (!found && options == SendMessageOptions.RequireReceiver) Debug.LogError($"SendMessage {methodName} has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in PlayerLoop.AllObjects(false))
            {
                if (go.name != parts[0]) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }

            return null;
        }

        /// <summary>
        /// An undefined tag gives null here (an empty array below), unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => PlayerLoop.AllObjects(false).FirstOrDefault(g => g._tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => PlayerLoop.AllObjects(false).Where(g => g._tag == tag).ToArray();
    }
}
