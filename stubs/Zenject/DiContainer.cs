// Stand-in for Zenject.DiContainer (Zenject 5): bindings with parent containers, resolving (single, by id, lists,
// conditions), constructor/field/property/method injection, instantiating classes and prefabs, and the
// queue of instances and scene objects that still wait for their injection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
    /// <summary>
    /// Bindings are indexed by contract type, and a lookup filters them by identifier and
    /// condition, starting in this container and walking up through its parents: a single request
    /// is served by the nearest container with any match, while a List&lt;T&gt; request gathers
    /// matches from this container and its ancestors. Singleton and cached scopes keep instances
    /// either in a container-wide dictionary or in the binding's own cache, and a static set of
    /// keys being built, shared by all containers, turns re-entrant construction into a
    /// circular-dependency error. Building an object resolves its constructor parameters, then its
    /// fields, properties and methods from base class to derived, handing out extra arguments by
    /// type and throwing if any are left over. Queued objects are injected when the queue is
    /// flushed, or sooner when a lookup first returns them.
    /// </summary>
    public class DiContainer
    {
        private static readonly Dictionary<Type, InjectInfo> _infos = new Dictionary<Type, InjectInfo>();
        private static readonly HashSet<Tuple<object, Type>> _building = new HashSet<Tuple<object, Type>>();

        private readonly DiContainer _parent;
        private readonly List<BindInfo> _bindings = new List<BindInfo>();
        private readonly Dictionary<Type, List<BindInfo>> _byContract = new Dictionary<Type, List<BindInfo>>();
        private readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();
        private readonly List<object> _injectQueue = new List<object>();
        private readonly HashSet<object> _injectPending = new HashSet<object>();

        public DiContainer()
        {
        }

        public DiContainer(DiContainer parentContainer)
        {
            _parent = parentContainer;
        }

        public Transform DefaultParent { get; set; }

        // The root objects that FromComponentInHierarchy searches; a context narrows it to its scene or its own object.
        internal Func<IEnumerable<GameObject>> RootObjects { get; set; } = () => PlayerLoop.Roots;

        // ---- Binding ----

        public ConcreteIdBinderGeneric<TContract> Bind<TContract>()
        {
            return new ConcreteIdBinderGeneric<TContract>(AddBinding(typeof(TContract)));
        }

        public IdScopeConditionCopyNonLazyBinder BindInstance<TContract>(TContract instance)
        {
            var binder = new FromBinderGeneric<TContract>(AddBinding(typeof(TContract)));
            binder.FromInstance(instance);
            return new IdScopeConditionCopyNonLazyBinder(binder.BindInfo);
        }

        public FromBinderNonGeneric BindInterfacesTo<T>()
        {
            return BindInterfacesTo(typeof(T), false);
        }

        public FromBinderNonGeneric BindInterfacesAndSelfTo<T>()
        {
            return BindInterfacesTo(typeof(T), true);
        }

        public SignalBinderWithId DeclareSignal<TSignal>()
            where TSignal : ISignalBase
        {
            AddBinding(typeof(TSignal)).Scope = ScopeTypes.Cached;
            return new SignalBinderWithId();
        }

        private FromBinderNonGeneric BindInterfacesTo(Type type, bool andSelf)
        {
            List<Type> contracts = type.GetInterfaces().ToList();
            if (andSelf)
            {
                contracts.Add(type);
            }

            BindInfo info = AddBinding(contracts.ToArray());
            info.ToType = type;
            return new FromBinderNonGeneric(info);
        }

        private BindInfo AddBinding(params Type[] contracts)
        {
            var info = new BindInfo(this, contracts.ToList());
            _bindings.Add(info);
            foreach (Type contract in contracts)
            {
                if (!_byContract.TryGetValue(contract, out List<BindInfo> list))
                {
                    _byContract[contract] = list = new List<BindInfo>();
                }

                list.Add(info);
            }

            return info;
        }

        // ---- Resolving ----

        public TContract Resolve<TContract>()
        {
            return (TContract)Resolve(new InjectContext(this, typeof(TContract)));
        }

        public TContract ResolveId<TContract>(object identifier)
        {
            return (TContract)Resolve(new InjectContext(this, typeof(TContract), identifier));
        }

        public object Resolve(InjectContext context)
        {
            Type type = context.MemberType;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return ResolveList(context, type.GetGenericArguments()[0], false);
            }

            if (TryResolveSingle(context, out object result))
            {
                return result;
            }

            if (context.Optional)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }

            throw new ZenjectException("Unable to resolve '" + TypeNames.Pretty(type) + "'"
                + (context.Identifier == null ? "" : " with id '" + context.Identifier + "'")
                + (context.ObjectType == null ? "" : " while building object with type '" + TypeNames.Pretty(context.ObjectType) + "'")
                + ". No binding matches.\nObject graph:\n" + context.GetObjectGraphString());
        }

        internal IList ResolveList(InjectContext context, Type elementType, bool localOnly)
        {
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
            var sub = new InjectContext(this, elementType, context.Identifier)
            {
                ParentContext = context.ParentContext,
                MemberName = context.MemberName,
                ObjectType = context.ObjectType,
                ObjectInstance = context.ObjectInstance
            };
            for (DiContainer c = this; c != null; c = localOnly ? null : c._parent)
            {
                foreach (BindInfo info in c.LocalMatches(sub))
                {
                    list.Add(info.Container.GetInstance(info, elementType, sub));
                }
            }

            return list;
        }

        internal List<T> ResolveLocal<T>(Type objectType)
        {
            var context = new InjectContext(this, typeof(T)) { ObjectType = objectType };
            return ResolveList(context, typeof(T), true).Cast<T>().ToList();
        }

        private bool TryResolveSingle(InjectContext context, out object result)
        {
            if (context.MemberType == typeof(DiContainer) && context.Identifier == null)
            {
                result = this;
                return true;
            }

            for (DiContainer c = this; c != null; c = c._parent)
            {
                List<BindInfo> matches = c.LocalMatches(context).ToList();
                if (matches.Count == 0)
                {
                    continue;
                }

                if (matches.Count > 1)
                {
                    // As Zenject does: when several match, the ones with a condition win.
                    matches = matches.Where(m => m.Condition != null).ToList();
                    if (matches.Count != 1)
                    {
                        throw new ZenjectException("Found multiple matches when only one was expected for type '"
                            + TypeNames.Pretty(context.MemberType) + "'"
                            + (context.ObjectType == null ? "" : " while building object with type '" + TypeNames.Pretty(context.ObjectType) + "'")
                            + ".\nObject graph:\n" + context.GetObjectGraphString());
                    }
                }

                result = c.GetInstance(matches[0], context.MemberType, context);
                return true;
            }

            result = null;
            return false;
        }

        private IEnumerable<BindInfo> FindMatches(InjectContext context)
        {
            for (DiContainer c = this; c != null; c = c._parent)
            {
                foreach (BindInfo info in c.LocalMatches(context))
                {
                    yield return info;
                }
            }
        }

        private IEnumerable<BindInfo> LocalMatches(InjectContext context)
        {
            if (!_byContract.TryGetValue(context.MemberType, out List<BindInfo> list))
            {
                return Enumerable.Empty<BindInfo>();
            }

            return list.Where(b => Equals(b.Identifier, context.Identifier) && (b.Condition == null || b.Condition(context))).ToList();
        }

        private object GetInstance(BindInfo info, Type contract, InjectContext context)
        {
            Type concrete = info.ToType ?? contract;
            Dictionary<Type, object> cache = null;
            if (info.Scope == ScopeTypes.Singleton && info.Provider == null)
            {
                cache = _singletons;
            }
            else if (info.Scope == ScopeTypes.Singleton || info.Scope == ScopeTypes.Cached)
            {
                cache = info.Cache;
            }

            if (cache != null && cache.TryGetValue(concrete, out object existing))
            {
                LazyInject(existing);
                return existing;
            }

            var key = Tuple.Create((object)cache ?? info, concrete);
            if (!_building.Add(key))
            {
                throw new ZenjectException("Circular dependency detected while building '" + TypeNames.Pretty(concrete)
                    + "' (bound as " + info.Describe() + ").\nObject graph:\n" + context.GetObjectGraphString());
            }

            bool released = false;
            try
            {
                object result;
                if (info.Provider != null)
                {
                    result = info.Provider(context, concrete);
                    if (result != null && !contract.IsInstanceOfType(result))
                    {
                        throw new ZenjectException("Binding " + info.Describe() + " produced '" + result.GetType() + "', which is not a " + TypeNames.Pretty(contract));
                    }

                    if (cache != null)
                    {
                        cache[concrete] = result;
                    }
                }
                else
                {
                    // Cached objects become visible before their members are injected, so [Inject] members may form cycles.
                    result = InstantiateInternal(concrete, info.Arguments, context, created =>
                    {
                        if (cache != null)
                        {
                            cache[concrete] = created;
                            _building.Remove(key);
                            released = true;
                        }
                    });
                }

                return result;
            }
            finally
            {
                if (!released)
                {
                    _building.Remove(key);
                }
            }
        }

        // ---- Instantiating and injecting ----

        public GameObject InstantiatePrefab(Object prefab)
        {
            return InstantiatePrefab(prefab, null);
        }

        public GameObject InstantiatePrefab(Object prefab, Transform parentTransform)
        {
            return InstantiatePrefab(prefab, parentTransform, null, null);
        }

        public void Inject(object injectable)
        {
            Inject(injectable, null);
        }

        public void Inject(object injectable, IEnumerable<object> extraArgs)
        {
            if (injectable == null)
            {
                throw new ZenjectException("Inject was called with null");
            }

            _injectPending.Remove(injectable);
            List<object> args = extraArgs?.ToList() ?? new List<object>();
            InjectMembers(injectable, injectable.GetType(), args, null);
            AssertArgsUsed(injectable.GetType(), args);
        }

        public void InjectGameObject(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in InjectableMonoBehaviours(gameObject))
            {
                Inject(behaviour);
            }
        }

        // Queued objects are injected at FlushInjectQueue, or earlier, the first time something resolves them.
        public void QueueForInject(object instance)
        {
            if (instance == null || instance is string || instance.GetType().IsValueType || !_injectPending.Add(instance))
            {
                return;
            }

            _injectQueue.Add(instance);
        }

        internal void LazyInject(object instance)
        {
            if (instance != null && _injectPending.Contains(instance))
            {
                Inject(instance);
            }
        }

        internal void FlushInjectQueue()
        {
            for (int i = 0; i < _injectQueue.Count; i++)
            {
                LazyInject(_injectQueue[i]);
            }

            _injectQueue.Clear();
        }

        internal void ResolveNonLazy()
        {
            foreach (BindInfo info in _bindings.Where(b => b.NonLazy).ToList())
            {
                foreach (Type contract in info.ContractTypes)
                {
                    // As in Zenject, a root is resolved optionally: FromComponentInHierarchy may match nothing.
                    GetInstance(info, contract, new InjectContext(this, contract, info.Identifier, true));
                }
            }
        }

        // Children before parents, as Zenject injects a hierarchy; installers and contexts are injected on their own.
        internal static List<MonoBehaviour> InjectableMonoBehaviours(GameObject gameObject)
        {
            var result = new List<MonoBehaviour>();
            CollectMonoBehaviours(gameObject, result);
            return result;
        }

        private static void CollectMonoBehaviours(GameObject gameObject, List<MonoBehaviour> result)
        {
            Transform transform = gameObject.transform;
            for (int i = 0; i < transform.childCount; i++)
            {
                CollectMonoBehaviours(transform.GetChild(i).gameObject, result);
            }

            result.AddRange(gameObject.GetComponents<MonoBehaviour>()
                .Where(b => b != null && !(b is MonoInstallerBase) && !(b is Context) && !(b is MonoKernel)));
        }

        internal object InstantiateInternal(Type type, IEnumerable<object> extraArgs, InjectContext parent, Action<object> created)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                throw new ZenjectException("'" + TypeNames.Pretty(type) + "' is a component and cannot be created with new; bind it "
                    + "FromComponentInHierarchy or FromComponentInNewPrefab."
                    + (parent == null ? "" : "\nObject graph:\n" + parent.GetObjectGraphString()));
            }

            if (type.IsAbstract || type.IsInterface)
            {
                throw new ZenjectException("Cannot instantiate abstract type '" + TypeNames.Pretty(type) + "'; bind it To<a concrete type>()."
                    + (parent == null ? "" : "\nObject graph:\n" + parent.GetObjectGraphString()));
            }

            List<object> args = extraArgs?.ToList() ?? new List<object>();
            object instance;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                instance = ScriptableObject.CreateInstance(type);
            }
            else
            {
                ConstructorInfo constructor = GetInfo(type).Constructor;
                if (constructor == null)
                {
                    instance = Activator.CreateInstance(type);
                }
                else
                {
                    object[] values = constructor.GetParameters()
                        .Select(p => ResolveMember(p.ParameterType, p.GetCustomAttribute<InjectAttributeBase>(), p.Name,
                            p.HasDefaultValue, p.HasDefaultValue ? p.DefaultValue : null, type, null, args, parent, out _))
                        .ToArray();
                    instance = Invoke(() => constructor.Invoke(values), type);
                }
            }

            created?.Invoke(instance);
            InjectMembers(instance, type, args, parent);
            AssertArgsUsed(type, args);
            return instance;
        }

        private void InjectMembers(object instance, Type type, List<object> args, InjectContext parent)
        {
            InjectInfo info = GetInfo(type);
            foreach (InjectMember member in info.Members)
            {
                object value = ResolveMember(member.Type, member.Attribute, member.Name, false, null, type, instance, args, parent, out bool found);
                if (found)
                {
                    member.Set(instance, value);
                }
            }

            foreach (MethodInfo method in info.Methods)
            {
                object[] values = method.GetParameters()
                    .Select(p => ResolveMember(p.ParameterType, p.GetCustomAttribute<InjectAttributeBase>(), p.Name,
                        p.HasDefaultValue, p.HasDefaultValue ? p.DefaultValue : null, type, instance, args, parent, out _))
                    .ToArray();
                Invoke(() => method.Invoke(instance, values), type);
            }
        }

        private object ResolveMember(Type memberType, InjectAttributeBase attribute, string name, bool hasDefault, object defaultValue,
            Type objectType, object instance, List<object> args, InjectContext parent, out bool found)
        {
            object id = attribute?.Id;
            if (id == null)
            {
                int index = args.FindIndex(a => a != null && memberType.IsInstanceOfType(a));
                if (index >= 0)
                {
                    object arg = args[index];
                    args.RemoveAt(index);
                    found = true;
                    return arg;
                }
            }

            bool optional = attribute != null && attribute.Optional;
            var context = new InjectContext(this, memberType, id, optional || hasDefault)
            {
                MemberName = name,
                ObjectType = objectType,
                ObjectInstance = instance,
                ParentContext = parent
            };
            bool isList = memberType.IsGenericType && memberType.GetGenericTypeDefinition() == typeof(List<>);
            if (!isList && (optional || hasDefault) && !FindMatches(context).Any() && memberType != typeof(DiContainer))
            {
                found = false;
                return defaultValue;
            }

            found = true;
            return Resolve(context);
        }

        private static void AssertArgsUsed(Type type, List<object> args)
        {
            if (args.Count > 0)
            {
                throw new ZenjectException("Passed unnecessary parameters when injecting into type '" + TypeNames.Pretty(type)
                    + "': " + string.Join(", ", args.Select(a => a.GetType().Name)));
            }
        }

        private static object Invoke(Func<object> call, Type type)
        {
            try
            {
                return call();
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                if (e.InnerException is ZenjectException)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }

                throw new ZenjectException("Error occurred while injecting into or constructing '" + TypeNames.Pretty(type) + "': "
                    + e.InnerException.Message, e.InnerException);
            }
        }

        // ---- Providers used by the binders ----

        internal Component FindComponentInHierarchy(Type type, bool includeInactive, InjectContext context)
        {
            foreach (GameObject root in RootObjects().ToList())
            {
                if (root == null)
                {
                    continue;
                }

                Component component = root.GetComponentInChildren(type, includeInactive);
                if (component != null)
                {
                    LazyInject(component);
                    return component;
                }
            }

            if (context.Optional)
            {
                return null;
            }

            throw new ZenjectException("FromComponentInHierarchy: no component '" + TypeNames.Pretty(type) + "' in the scene hierarchy.\nObject graph:\n"
                + context.GetObjectGraphString());
        }

        internal Component ComponentFromNewPrefab(Object prefab, Type type, List<object> args)
        {
            return ComponentOf(InstantiatePrefab(prefab, null, type, args), type, prefab);
        }

        // The extra arguments, if any, go to the first component of type argsTarget.
        private GameObject InstantiatePrefab(Object prefab, Transform parentTransform, Type argsTarget, List<object> args)
        {
            GameObject source = prefab as GameObject ?? (prefab as Component)?.gameObject;
            if (source == null)
            {
                throw new ZenjectException("Expected a prefab (a GameObject or a component of one) but got '" + prefab + "'");
            }

            // As Zenject does: the copy is made inactive, so Awake and OnEnable run after the injection.
            bool wasActive = source.activeSelf;
            if (wasActive)
            {
                source.SetActive(false);
            }

            GameObject copy;
            try
            {
                copy = Object.Instantiate(source, parentTransform != null ? parentTransform : DefaultParent, false);
            }
            finally
            {
                if (wasActive)
                {
                    source.SetActive(true);
                }
            }

            Component argsReceiver = argsTarget != null && args != null && args.Count > 0 ? copy.GetComponentInChildren(argsTarget, true) : null;
            foreach (MonoBehaviour behaviour in InjectableMonoBehaviours(copy))
            {
                Inject(behaviour, behaviour == argsReceiver ? args.ToList() : null);
            }

            if (wasActive)
            {
                copy.SetActive(true);
            }

            return copy;
        }

        private static Component ComponentOf(GameObject gameObject, Type type, Object prefab)
        {
            Component component = gameObject.GetComponentInChildren(type, true);
            if (component == null)
            {
                throw new ZenjectException("Could not find a component '" + TypeNames.Pretty(type) + "' on prefab '" + prefab.name + "'");
            }

            return component;
        }

        // ---- Reflection info, cached per type ----

        private static InjectInfo GetInfo(Type type)
        {
            if (!_infos.TryGetValue(type, out InjectInfo info))
            {
                _infos[type] = info = new InjectInfo(type);
            }

            return info;
        }

        private sealed class InjectMember
        {
            public string Name;
            public Type Type;
            public InjectAttributeBase Attribute;
            public Action<object, object> Set;
        }

        private sealed class InjectInfo
        {
            private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

            public readonly ConstructorInfo Constructor;
            public readonly List<InjectMember> Members = new List<InjectMember>();
            public readonly List<MethodInfo> Methods = new List<MethodInfo>();

            public InjectInfo(Type type)
            {
                Constructor = PickConstructor(type);
                var chain = new Stack<Type>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    chain.Push(t);
                }

                foreach (Type t in chain)
                {
                    foreach (FieldInfo field in t.GetFields(Declared))
                    {
                        var attribute = field.GetCustomAttribute<InjectAttributeBase>();
                        if (attribute != null)
                        {
                            Members.Add(new InjectMember { Name = field.Name, Type = field.FieldType, Attribute = attribute, Set = field.SetValue });
                        }
                    }

                    foreach (PropertyInfo property in t.GetProperties(Declared))
                    {
                        var attribute = property.GetCustomAttribute<InjectAttributeBase>();
                        if (attribute == null)
                        {
                            continue;
                        }

                        Action<object, object> set = property.GetSetMethod(true) != null
                            ? (Action<object, object>)property.SetValue
                            : t.GetField("<" + property.Name + ">k__BackingField", Declared).SetValue;
                        Members.Add(new InjectMember { Name = property.Name, Type = property.PropertyType, Attribute = attribute, Set = set });
                    }

                    Methods.AddRange(t.GetMethods(Declared).Where(m => m.GetCustomAttribute<InjectAttributeBase>() != null));
                }
            }

            // The [Inject] constructor, else the only public one, else the one with the most parameters.
            private static ConstructorInfo PickConstructor(Type type)
            {
                List<ConstructorInfo> all = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).ToList();
                ConstructorInfo marked = all.FirstOrDefault(c => c.GetCustomAttribute<InjectAttributeBase>() != null);
                if (marked != null)
                {
                    return marked;
                }

                List<ConstructorInfo> candidates = all.Where(c => c.IsPublic).ToList();
                if (candidates.Count == 0)
                {
                    candidates = all;
                }

                return candidates.OrderByDescending(c => c.GetParameters().Length).FirstOrDefault();
            }
        }
    }
}
