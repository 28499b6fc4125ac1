// Stand-in for UnityEngine.Object (Unity engine): names, ids, Instantiate (tree clone), Destroy at frame end, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _lastId;
        private int _instanceId = ++_lastId;
        private string _name;
        internal bool _destroyed;

        public string name
        {
            get => this is Component c && (object)c._gameObject != null ? c._gameObject.name : _name ?? "";
            set
            {
                if (this is Component c && (object)c._gameObject != null) c._gameObject.name = value;
                else _name = value;
            }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() => _instanceId;

        internal Object CloneRaw()
        {
            var copy = (Object)MemberwiseClone();
            copy._instanceId = ++_lastId;
            return copy;
        }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o._destroyed;

        public static implicit operator bool(Object o) => !IsNull(o);

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => _instanceId;
        public override string ToString() => IsNull(this) ? "null" : $"{name} ({GetType().FullName})";

        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Instantiate(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Given a child object, this stub keeps its whole root tree, while Unity keeps only
            // root objects and logs a warning when handed a child.
            if (!IsNull(go)) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T), false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => PlayerLoop.FindObjects(type, includeInactive).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => PlayerLoop.FindObjects(typeof(T), false).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => PlayerLoop.FindObjects(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type) => PlayerLoop.FindObjects(type, false).ToArray();
    }
}
