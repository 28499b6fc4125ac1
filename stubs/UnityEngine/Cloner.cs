// Stand-in only: Object.Instantiate's copy. Clones the whole GameObject tree; a component's serialized fields
// (public or [SerializeField]; every field of the engine's own components) are copied, references into the cloned
// tree are remapped to the clones, [Serializable] classes (every field of the engine's own, as AnimationCurve) and lists
// are copied, other references shared.
// A copy made under a RectTransform is UI throughout (RectTransforms), as a UI prefab is in Unity.
// Null references that the placeholders' depth bound left in the prefab are filled on the copy; the clone then wakes
// (Awake/OnEnable) if it is active in the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                map[so] = copy;
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                PlayerLoop._scriptableObjects.Add(copy);
                copy.Wake();
                return copy;
            }

            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object raw = original.CloneRaw();
                raw.name = original.name + "(Clone)";
                return raw;
            }

            GameObject clone = CloneTree(src, parent, map);
            clone.name = src.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            }

            // A live copy gets the placeholders that the depth bound left out of a deep prefab.
            int depth = Placeholders.SwapDepth(0);
            try
            {
                foreach (Object copy in map.Values)
                {
                    if (copy is MonoBehaviour m) Placeholders.Fill(m);
                }
            }
            finally
            {
                Placeholders.SwapDepth(depth);
            }

            Transform t = clone.transform;
            if (parent == null) PlayerLoop.AddRoot(clone);
            if (pos.HasValue)
            {
                t.position = pos.Value;
                t.rotation = rot ?? Quaternion.identity;
            }
            else if (parent == null || worldStays)
            {
                t.position = src.transform.position;
                t.rotation = src.transform.rotation;
            }

            PlayerLoop.ActiveChanged(clone, false);
            return map[original];
        }

        private static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var srcT = src._transform;
            var go = new GameObject(src.name, true, srcT is RectTransform || parent is RectTransform ? new[] { typeof(RectTransform) } : null);
            go._isAsset = false;
            go._activeSelf = src._activeSelf;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            Transform t = go._transform;
            t._localPosition = srcT._localPosition;
            t._localRotation = srcT._localRotation;
            t._localScale = srcT._localScale;
            if (t is RectTransform rt && srcT is RectTransform srcRect) rt.CopyRect(srcRect);
            map[src] = go;
            map[srcT] = t;
            if (parent != null)
            {
                t._parent = parent;
                parent._children.Add(t);
            }

            foreach (Component c in src._components)
            {
                if (c is Transform || c._destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = go;
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
                go._components.Add(copy);
                map[c] = copy;
            }

            foreach (Transform child in srcT._children.ToArray())
            {
                if (!child._gameObject._destroyed) CloneTree(child._gameObject, t, map);
            }

            return go;
        }

        private static readonly Type[] _bases = { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(ScriptableObject), typeof(Object), typeof(object) };

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type type = src.GetType(); type != null && Array.IndexOf(_bases, type) < 0; type = type.BaseType)
            {
                bool engine = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !JsonUtility.IsSerialized(f)) continue;
                    if (engine && f.FieldType.Namespace == "UnityEngine.Events") continue;
                    object v = Copy(f.GetValue(src), map, !engine, 0);
                    if (v != Keep) f.SetValue(dst, v);
                }
            }
        }

        private static readonly object Keep = new object();

        private static object Item(object item, Dictionary<Object, Object> map, bool deep, int nest)
        {
            object c = Copy(item, map, deep, nest + 1);
            return c == Keep ? item : c;
        }

        private static object Copy(object v, Dictionary<Object, Object> map, bool deep, int nest)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object r) ? r : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // A UnityEvent value becomes a new, empty instance here, so listeners set on the
            // original are not carried to the copy, unlike Unity, whose Instantiate keeps an
            // event's persistent listeners.
            if (t.Namespace == "UnityEngine.Events") return Activator.CreateInstance(t);
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Item(a.GetValue(i), map, deep, nest), i);
                return na;
            }

            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in list) nl.Add(Item(item, map, deep, nest));
                return nl;
            }

            if (deep && nest < 8 && Placeholders.IsSerializableClass(t))
            {
                object n = Activator.CreateInstance(t, true);
                IEnumerable<FieldInfo> fields = t.Assembly == typeof(Object).Assembly
                    ? t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : JsonUtility.SerializedFields(t);
                foreach (FieldInfo f in fields) f.SetValue(n, Copy(f.GetValue(v), map, true, nest + 1));
                return n;
            }

            return deep ? v : Keep;
        }
    }
}
