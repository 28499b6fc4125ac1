// Stand-in only (no Unity counterpart with this shape): the engine's frame loop and scene registry.
// The start calls RunFrame; lifecycle messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate,
// OnDisable, OnDestroy) are found by reflection on any component, cached per type; exceptions are logged, not thrown.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static readonly List<GameObject> _roots = new List<GameObject>();
        private static readonly List<Component> _live = new List<Component>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> _invokes = new List<InvokeEntry>();
        private static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> _messages = new Dictionary<(Type, string, int), MethodInfo>();
        internal static readonly List<ScriptableObject> _scriptableObjects = new List<ScriptableObject>();
        private static readonly HashSet<GameObject> _installing = new HashSet<GameObject>();

        public static event Action OnFixedUpdate;
        public static event Action OnUpdate;
        public static event Action OnLateUpdate;

        public static IReadOnlyList<GameObject> Roots => _roots.ToArray();

        public static void RunFrame()
        {
            Time.BeginFrame();
            StartPending();
            // FixedUpdate runs exactly once per frame here, whatever time has passed; Unity runs
            // it zero or more times per frame to keep a fixed timestep.
            Tick("FixedUpdate");
            Raise(OnFixedUpdate);
            Physics.SimulateTriggers();
            StepCoroutines(Coroutine.Phase.Fixed);
            StartPending();
            Tick("Update");
            Raise(OnUpdate);
            StepInvokes();
            StepCoroutines(Coroutine.Phase.Update);
            Tick("LateUpdate");
            Raise(OnLateUpdate);
            StepCoroutines(Coroutine.Phase.EndOfFrame);
            ProcessDestroys();
            _live.RemoveAll(c => c._destroyed);
            _coroutines.RemoveAll(c => c._done);
            Input.EndFrame();
        }

        public static bool IsDontDestroyOnLoad(GameObject go) => go != null && go.transform.root.gameObject._dontDestroyOnLoad;

        public static void DestroySceneObjects()
        {
            foreach (GameObject go in _roots.ToArray())
            {
                if (!go._dontDestroyOnLoad) DestroyNow(go);
            }

            Time._levelStart = Time._time;
        }

        public static void Reset()
        {
            foreach (GameObject go in _roots.ToArray()) DestroyNow(go);
            _roots.Clear();
            _live.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _scriptableObjects.Clear();
            _installing.Clear();
            DG.Tweening.TweenManager.Clear();
            Time.Reset();
            // Reseeds Random with 0, so each reset repeats the same sequence; Unity seeds it
            // randomly at startup.
            Random.InitState(0);
            Input.ResetAll();
            Resources.ClearCache();
            Application.IsQuitRequested = false;
        }

        // The scene objects that the start holds inactive while their scene installs: Find* sees them, as in Unity,
        // where they are active (not yet awake) while the SceneContext installs.
        public static void Installing(IEnumerable<GameObject> objects)
        {
            _installing.Clear();
            if (objects != null) _installing.UnionWith(objects);
        }

        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void SendApplicationQuit() => Broadcast("OnApplicationQuit", null);

        private static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in AllObjects(true).ToList())
            {
                foreach (Component c in go._components.ToArray())
                {
                    MethodInfo m = Message(c.GetType(), message, arg == null ? 0 : 1);
                    if (m != null && c._awoken && !c._destroyed) Call(c, m, arg == null ? null : new[] { arg });
                }
            }
        }

        internal static MethodInfo Message(Type type, string name, int args = 0)
        {
            var key = (type, name, args);
            if (_messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }

            _messages[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            return null;
        }

        private static void Raise(Action hooks)
        {
            if (hooks == null) return;
            foreach (Action a in hooks.GetInvocationList().Cast<Action>())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static bool CanRun(Component c)
        {
            return !c._destroyed && c._gameObject.activeInHierarchy && (!(c is Behaviour b) || b._enabled);
        }

        private static void StartPending()
        {
            for (int pass = 0; pass < 16; pass++)
            {
                bool any = false;
                foreach (Component c in _live.ToArray())
                {
                    if (c._started || !CanRun(c)) continue;
                    c._started = true;
                    any = true;
                    object r = Call(c, Message(c.GetType(), "Start"));
                    if (r is IEnumerator e && c is MonoBehaviour mb && CanRun(c)) mb.StartCoroutine(e);
                }

                if (!any) return;
            }
        }

        private static void Tick(string message)
        {
            foreach (Component c in _live.ToArray())
            {
                MethodInfo m = Message(c.GetType(), message);
                if (m != null && c._started && CanRun(c)) Call(c, m);
            }
        }

        internal static Component AddComponent(GameObject go, Type type, bool fresh)
        {
            if (Object.IsNull(go)) throw new MissingReferenceException("The GameObject has been destroyed");
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            {
                Debug.LogError($"AddComponent: cannot add {type} to {go.name}");
                return null;
            }

            if (typeof(Transform).IsAssignableFrom(type)) return type == typeof(RectTransform) ? ToRectTransform(go) : go._transform;
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t != null && t != type && go.GetComponent(t) == null && !t.IsAbstract) AddComponent(go, t, fresh);
                }
            }

            var c = (Component)Activator.CreateInstance(type, true);
            c._gameObject = go;
            go._components.Add(c);
            if (fresh) Placeholders.Setup(c);
            if (go.activeInHierarchy) Wake(c);
            return c;
        }

        private static RectTransform ToRectTransform(GameObject go)
        {
            if (go._transform is RectTransform r) return r;
            Transform old = go._transform;
            r = new RectTransform { _gameObject = go, _localPosition = old._localPosition, _localRotation = old._localRotation, _localScale = old._localScale };
            r._parent = old._parent;
            if (old._parent != null) old._parent._children[old._parent._children.IndexOf(old)] = r;
            foreach (Transform child in old._children)
            {
                child._parent = r;
                r._children.Add(child);
            }

            go._components[go._components.IndexOf(old)] = r;
            go._transform = r;
            return r;
        }

        internal static void Wake(Component c)
        {
            if (c._awoken || c._destroyed) return;
            c._awoken = true;
            Type t = c.GetType();
            if (Message(t, "Start") != null || Message(t, "Update") != null || Message(t, "LateUpdate") != null || Message(t, "FixedUpdate") != null) _live.Add(c);
            int depth = Placeholders.SwapDepth(0);
            try
            {
                Call(c, Message(t, "Awake"));
                if (!c._destroyed && c._gameObject.activeInHierarchy && (!(c is Behaviour b) || b._enabled)) Enable(c);
            }
            finally
            {
                Placeholders.SwapDepth(depth);
            }
        }

        private static void Enable(Component c)
        {
            if (c._enabledNow) return;
            c._enabledNow = true;
            Call(c, Message(c.GetType(), "OnEnable"));
        }

        private static void Disable(Component c)
        {
            if (!c._enabledNow) return;
            c._enabledNow = false;
            Call(c, Message(c.GetType(), "OnDisable"));
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!b._awoken || b._destroyed || !b._gameObject.activeInHierarchy) return;
            if (b._enabled) Enable(b);
            else Disable(b);
        }

        internal static void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (now == was) return;
            if (now) Activate(go);
            else Deactivate(go, true);
        }

        private static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go._components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (!c._awoken) Wake(c);
                else if (!(c is Behaviour b) || b._enabled) Enable(c);
            }

            foreach (Transform t in go._transform._children.ToArray()) Activate(t._gameObject);
        }

        private static void Deactivate(GameObject go, bool root)
        {
            if (!root && !go._activeSelf) return;
            foreach (Component c in go._components.ToArray())
            {
                Disable(c);
                if (c is MonoBehaviour mb) StopCoroutines(mb, x => true);
            }

            foreach (Transform t in go._transform._children.ToArray()) Deactivate(t._gameObject, false);
        }

        internal static void AddRoot(GameObject go)
        {
            if (!_roots.Contains(go)) _roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => _roots.Remove(go);
        internal static int RootIndex(GameObject go) => Math.Max(0, _roots.IndexOf(go));

        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            foreach (GameObject root in _roots.ToArray())
            {
                foreach (GameObject go in Walk(root, includeInactive)) yield return go;
            }
        }

        private static IEnumerable<GameObject> Walk(GameObject go, bool includeInactive)
        {
            if (go._destroyed || (!includeInactive && !go._activeSelf && !_installing.Contains(go))) yield break;
            yield return go;
            foreach (Transform t in go._transform._children.ToArray())
            {
                foreach (GameObject c in Walk(t._gameObject, includeInactive)) yield return c;
            }
        }

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return _scriptableObjects.Where(s => !s._destroyed && type.IsInstanceOfType(s)).Cast<Object>().ToList();
            if (type == typeof(GameObject)) return AllObjects(includeInactive).Cast<Object>().ToList();
            return AllObjects(includeInactive).SelectMany(g => g._components).Where(c => type.IsInstanceOfType(c) && !c._destroyed).Cast<Object>().ToList();
        }

        internal static void QueueDestroy(Object obj, float delay) => _destroys.Add(new KeyValuePair<Object, double>(obj, Time._time + delay));

        private static void ProcessDestroys()
        {
            if (_destroys.Count == 0) return;
            var due = _destroys.Where(d => d.Value <= Time._time + 1e-6).ToList();
            _destroys.RemoveAll(d => d.Value <= Time._time + 1e-6);
            foreach (var d in due) DestroyNow(d.Key);
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    var all = Walk(go, true).ToList();
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g._components.ToArray()) Disable(c);
                    }

                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g._components.ToArray()) Kill(c);
                        g._destroyed = true;
                    }

                    if (go._transform._parent != null) go._transform._parent._children.Remove(go._transform);
                    else _roots.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    Disable(c);
                    Kill(c);
                    c._gameObject._components.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, Message(so.GetType(), "OnDisable"));
                    Call(so, Message(so.GetType(), "OnDestroy"));
                    so._destroyed = true;
                    _scriptableObjects.Remove(so);
                    break;
                default:
                    obj._destroyed = true;
                    break;
            }
        }

        private static void Kill(Component c)
        {
            if (c._destroyed) return;
            if (c._awoken) Call(c, Message(c.GetType(), "OnDestroy"));
            c._destroyed = true;
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb, x => true);
                _invokes.RemoveAll(i => i.Owner == mb);
            }
        }

        internal static void AddCoroutine(Coroutine c) => _coroutines.Add(c);

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._owner == owner && !c._done && match(c)) c.Stop();
            }
        }

        private static void StepCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine c in _coroutines.ToArray())
            {
                if (c._done) continue;
                if (c._owner._destroyed || !c._owner._gameObject.activeInHierarchy) c.Stop();
                else if (c.Ready(phase)) c.Advance();
            }
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double At;
            public float Rate;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            _invokes.Add(new InvokeEntry { Owner = owner, Method = method, At = Time._time + time, Rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method) => _invokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method));

        private static void StepInvokes()
        {
            foreach (InvokeEntry i in _invokes.ToArray())
            {
                if (i.Owner._destroyed)
                {
                    _invokes.Remove(i);
                    continue;
                }

                if (i.At > Time._time + 1e-6 || !_invokes.Contains(i)) continue;
                if (i.Rate > 0f) i.At += i.Rate;
                else _invokes.Remove(i);
                MethodInfo m = i.Owner.FindMethod(i.Method);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.Owner.GetType().Name}.{i.Method} couldn't be called.");
                else Call(i.Owner, m);
            }
        }
    }
}
