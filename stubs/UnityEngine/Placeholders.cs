// Stand-in only: blank placeholders for the assets that Unity would load.
// A new game component (AddComponent) or ScriptableObject gets its null serialized Unity-object fields filled,
// 3 levels deep: a component field takes a component of its type already on the same object, else it (and a
// GameObject field) becomes a new child object named after the field; it is a prefab asset instead (outside the
// scene: no Awake/Update, not found by Find*, Instantiate makes live copies) when the field's name says
// prefab/pref/template, when the owner is an installer/context/factory or a ScriptableObject, or inside an asset.
// A view (a type with UI fields) and everything below a RectTransform get RectTransforms.
// A ScriptableObject field gets a blank instance (read from Resources/<TypeName>.json if present), art a blank
// instance. Null strings, arrays, lists and [Serializable] classes become empty values as Unity leaves them.
// Resources/<TypeName>.json, when present, is first read into a new component (JsonUtility rules; Unity-object
// values are names or inline objects; "$children": ["path/of/child", ...] adds empty children;
// "path/of/child:Text" gives the last one that component, "" being the object itself, also in an inline GameObject;
// a component's "m_Enabled": false starts it disabled and "m_IsActive": false its object inactive, as in a Unity prefab;
// an Animator's "m_Events" are its clips' animation events (Animator.StateEvent), a collider's "m_IsTrigger" makes it a trigger;
// a child may be an object {"name": "path", "$tag": .., "$layer": .., "$children": [..], <fields of the named component>};
// an inline object given for a field with "$prefab": true is a prefab asset (one that the code only instantiates);
// "$position": [x, y, z] places the object, "$scale": [x, y, z] sizes it, "$size": [w, h] gives its RectTransform that size; an abstract type named by a string is its subclass of that name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class Placeholders
    {
        private const int MaxDepth = 3;
        [ThreadStatic] private static int _depth;
        [ThreadStatic] private static GameObject _owner;
        [ThreadStatic] private static bool _ownerIsAssetHolder;

        internal static int SwapDepth(int depth)
        {
            int old = _depth;
            _depth = depth;
            return old;
        }

        internal static IEnumerable<Type> SafeTypes(Assembly asm)
        {
            try
            {
                return asm.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        private static bool IsEngine(Type t) => t.Assembly == typeof(Object).Assembly;

        internal static string ResourcePath(string name) => Path.Combine(AppContext.BaseDirectory, "Resources", name + ".json");

        internal static void Setup(Component c)
        {
            if (IsEngine(c.GetType())) return;
            ApplyJson(c, c.GetType().Name);
            Fill(c);
        }

        internal static void ApplyJson(object target, string name)
        {
            string path = ResourcePath(name);
            if (File.Exists(path)) Populate(target, File.ReadAllText(path));
        }

        internal static void Populate(object target, string json)
        {
            GameObject prevOwner = _owner;
            bool prevHolder = _ownerIsAssetHolder;
            SetOwner(target);
            try
            {
                JObject o = JObject.Parse(json);
                if (o["$children"] is JArray kids && target is Component comp)
                {
                    foreach (JToken k in kids)
                    {
                        if (k is JObject child) Populate(EnsurePath(comp.transform, (string)child["name"]), child.ToString());
                        else EnsurePath(comp.transform, (string)k);
                    }
                }

                if (target is Component marked && o["$tag"] != null) marked.gameObject.tag = (string)o["$tag"];
                if (target is Component layered && o["$layer"] != null) layered.gameObject.layer = LayerMask.NameToLayer((string)o["$layer"]);
                if (target is Behaviour behaviour && o["m_Enabled"] != null) behaviour._enabled = (bool)o["m_Enabled"];
                if (target is Collider trigger && o["m_IsTrigger"] != null) trigger.isTrigger = (bool)o["m_IsTrigger"];
                if (target is Animator animator && o["m_Events"] is JArray events) animator._events = events.ToObject<List<Animator.StateEvent>>();
                if (target is Component hidden && o["m_IsActive"] != null) hidden.gameObject.SetActive((bool)o["m_IsActive"]);

                if (o["$position"] is JArray p && target is Component placed)
                {
                    placed.transform.localPosition = new Vector3((float)p[0], (float)p[1], (float)p[2]);
                }

                if (o["$scale"] is JArray sc && target is Component scaled)
                {
                    scaled.transform.localScale = new Vector3((float)sc[0], (float)sc[1], (float)sc[2]);
                }

                if (o["$size"] is JArray sz && target is Component sized && sized.transform is RectTransform rt)
                {
                    rt.sizeDelta = new Vector2((float)sz[0], (float)sz[1]);
                }

                o.Remove("$children");
                o.Remove("$position");
                o.Remove("$scale");
                o.Remove("$size");
                o.Remove("$prefab");
                o.Remove("$tag");
                o.Remove("$layer");
                o.Remove("m_Enabled");
                o.Remove("m_IsTrigger");
                o.Remove("m_Events");
                if (!(target is Transform)) JsonConvert.PopulateObject(o.ToString(), target, JsonUtility.Settings);
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Placeholders: cannot read JSON into {target.GetType().Name}: {e.Message}");
            }
            finally
            {
                _owner = prevOwner;
                _ownerIsAssetHolder = prevHolder;
            }
        }

        private static void SetOwner(object target)
        {
            _owner = (target as Component)?.gameObject;
            _ownerIsAssetHolder = _owner == null || IsHolder(target.GetType());
        }

        private static bool IsHolder(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                if (t.Name.Contains("Installer") || t.Name.EndsWith("Context") || t.Name.Contains("Factory")) return true;
            }

            return false;
        }

        // Returns the named component (whose fields an object child may set), else the child's transform.
        private static Component EnsurePath(Transform root, string path)
        {
            string[] spec = (path ?? "").Split(':');
            Transform t = root;
            foreach (string part in spec[0].Split('/').Where(p => p.Length > 0))
            {
                t = t.Find(part) ?? Attach(NewObject(part, t.gameObject, t is RectTransform), t.gameObject).transform;
            }

            Type component = spec.Length > 1 ? ComponentType(spec[1]) : null;
            if (component != null && t.GetComponent(component) == null) PlayerLoop.AddComponent(t.gameObject, component, true);
            return component != null ? t.GetComponent(component) : t;
        }

        internal static void Fill(object target)
        {
            if (_depth > MaxDepth) return;
            GameObject prevOwner = _owner;
            bool prevHolder = _ownerIsAssetHolder;
            SetOwner(target);
            try
            {
                FillFields(target, 0);
            }
            finally
            {
                _owner = prevOwner;
                _ownerIsAssetHolder = prevHolder;
            }
        }

        private static void FillFields(object obj, int nest)
        {
            if (nest > 6) return;
            foreach (FieldInfo f in JsonUtility.SerializedFields(obj.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(obj);
                if (typeof(Object).IsAssignableFrom(t))
                {
                    if (ReferenceEquals(v, null)) f.SetValue(obj, Sibling(obj, t, f.Name) ?? Create(t, f.Name, IsPrefabName(f.Name)));
                }
                else if (t == typeof(string))
                {
                    if (v == null) f.SetValue(obj, "");
                }
                else if (t.IsArray)
                {
                    if (v == null) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                    else FillItems((IEnumerable)v, nest);
                }
                else if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
                {
                    if (v == null) f.SetValue(obj, Activator.CreateInstance(t));
                    else FillItems((IEnumerable)v, nest);
                }
                else if (IsSerializableClass(t))
                {
                    if (v == null)
                    {
                        v = New(t);
                        f.SetValue(obj, v);
                    }

                    if (v != null && !IsEngine(t)) FillFields(v, nest + 1);
                }
            }
        }

        private static Component Sibling(object target, Type t, string name)
        {
            if (_owner == null || _ownerIsAssetHolder || IsPrefabName(name) || !typeof(Component).IsAssignableFrom(t) || typeof(Transform).IsAssignableFrom(t)) return null;
            foreach (Component c in _owner._components)
            {
                if (c != target && t.IsInstanceOfType(c)) return c;
            }

            return null;
        }

        private static void FillItems(IEnumerable items, int nest)
        {
            foreach (object item in items)
            {
                if (item != null && !(item is Object) && IsSerializableClass(item.GetType()) && !IsEngine(item.GetType())) FillFields(item, nest + 1);
            }
        }

        internal static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true && !t.ContainsGenericParameters;
        }

        private static object New(Type t)
        {
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static bool IsPrefabName(string n)
        {
            string l = n.ToLowerInvariant();
            return l.Contains("prefab") || l.EndsWith("pref") || l.Contains("template");
        }

        // An abstract type given by name is the subclass of that name (a prefab of a concrete view).
        internal static Object Named(Type type, string name, bool prefab = false) => Create(type.IsAbstract ? ComponentType(name, type) ?? type : type, name, prefab || IsPrefabName(name));

        private static Type ComponentType(string name, Type baseType = null)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(SafeTypes)
                .FirstOrDefault(c => c.Name == name && typeof(Component).IsAssignableFrom(c) && (baseType == null || baseType.IsAssignableFrom(c)));
        }

        internal static ScriptableObject NewScriptableObject(Type type)
        {
            if (type.IsAbstract) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            PlayerLoop._scriptableObjects.Add(so);
            return so;
        }

        internal static Type Concrete(Type t)
        {
            if (!t.IsAbstract) return t;
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            if (t == typeof(Texture)) return typeof(Texture2D);
            return null;
        }

        internal static Object Create(Type type, string name, bool prefab)
        {
            if (_depth >= MaxDepth) return null;
            _depth++;
            try
            {
                if (typeof(ScriptableObject).IsAssignableFrom(type))
                {
                    return ScriptableObject.Create(type, true);
                }

                if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
                {
                    Type concrete = type == typeof(GameObject) ? type : Concrete(type);
                    if (concrete == null) return null;
                    GameObject holder = prefab || _ownerIsAssetHolder ? null : _owner;
                    int slash = name.LastIndexOf('/');
                    if (slash > 0 && holder != null)
                    {
                        // "group/name": the object goes under that child path of its owner (a row of a list).
                        holder = EnsurePath(holder.transform, name.Substring(0, slash)).gameObject;
                        name = name.Substring(slash + 1);
                    }

                    bool rect = concrete == typeof(RectTransform) || holder?.transform is RectTransform || IsView(concrete);
                    GameObject go = Attach(NewObject(name, holder, rect), holder);
                    if (concrete == typeof(GameObject)) return go;
                    if (typeof(Transform).IsAssignableFrom(concrete)) return go.transform;
                    return PlayerLoop.AddComponent(go, concrete, true);
                }

                Type t = Concrete(type);
                if (t == null) return null;
                var made = (Object)Activator.CreateInstance(t, true);
                made.name = name;
                return made;
            }
            catch (Exception e)
            {
                Debug.LogWarning($"Placeholders: no blank {type.Name} for '{name}': {e.Message}");
                return null;
            }
            finally
            {
                _depth--;
            }
        }

        // A view: its serialized fields hold UI elements (UnityEngine.UI, TMPro, RectTransform, CanvasGroup), so in Unity it and
        // its tree are UI objects with RectTransforms.
        private static bool IsView(Type type)
        {
            return JsonUtility.SerializedFields(type).Select(f => f.FieldType.IsArray ? f.FieldType.GetElementType()
                    : f.FieldType.IsGenericType ? f.FieldType.GetGenericArguments()[0] : f.FieldType)
                .Any(t => t == typeof(RectTransform) || t == typeof(CanvasGroup) || t.Namespace == "UnityEngine.UI" || t.Namespace == "TMPro");
        }

        private static GameObject NewObject(string name, GameObject holder, bool rect)
        {
            return new GameObject(name, true, rect ? new[] { typeof(RectTransform) } : null);
        }

        private static GameObject Attach(GameObject go, GameObject holder)
        {
            if (holder == null) return go;
            go._isAsset = holder._isAsset;
            go._transform._parent = holder._transform;
            holder._transform._children.Add(go._transform);
            return go;
        }
    }
}
