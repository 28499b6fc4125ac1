// Stand-in for the Zenject 5 fluent binders (ConcreteIdBinderGeneric, FromBinder, ScopeArgConditionCopyNonLazyBinder,
// ...): each step writes into the shared binding statement and returns the next step of the chain.
using System;
using System.Linq;

namespace Zenject
{
    public class NonLazyBinder
    {
        internal NonLazyBinder(BindInfo bindInfo)
        {
            BindInfo = bindInfo;
        }

        internal BindInfo BindInfo { get; }

        public void NonLazy()
        {
            BindInfo.NonLazy = true;
        }
    }

    /// <summary>
    /// This stub offers only WhenInjectedInto, unlike Zenject, whose binder also has When,
    /// WhenNotInjectedInto and the copy-into-subcontainer methods.
    /// </summary>
    public class ConditionCopyNonLazyBinder : NonLazyBinder
    {
        internal ConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public NonLazyBinder WhenInjectedInto<T>()
        {
            BindInfo.Condition = c => c.ObjectType != null && typeof(T).IsAssignableFrom(c.ObjectType);
            return this;
        }
    }

    public class ArgConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ArgConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ConditionCopyNonLazyBinder WithArguments(params object[] args)
        {
            BindInfo.Arguments = args.ToList();
            return this;
        }
    }

    public class ScopeArgConditionCopyNonLazyBinder : ArgConditionCopyNonLazyBinder
    {
        internal ScopeArgConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ArgConditionCopyNonLazyBinder AsSingle()
        {
            BindInfo.Scope = ScopeTypes.Singleton;
            return this;
        }

        public ArgConditionCopyNonLazyBinder AsCached()
        {
            BindInfo.Scope = ScopeTypes.Cached;
            return this;
        }
    }

    public class ScopeConditionCopyNonLazyBinder : ConditionCopyNonLazyBinder
    {
        internal ScopeConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ConditionCopyNonLazyBinder AsSingle()
        {
            BindInfo.Scope = ScopeTypes.Singleton;
            return this;
        }
    }

    /// <summary>
    /// This stub has no WithId, unlike Zenject, where this binder lets an instance binding take an
    /// identifier.
    /// </summary>
    public class IdScopeConditionCopyNonLazyBinder : ScopeConditionCopyNonLazyBinder
    {
        internal IdScopeConditionCopyNonLazyBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }
    }

    public class FromBinder : ScopeArgConditionCopyNonLazyBinder
    {
        internal FromBinder(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ScopeArgConditionCopyNonLazyBinder FromComponentInHierarchy(bool includeInactive = true)
        {
            BindInfo.Provider = (context, type) => BindInfo.Container.FindComponentInHierarchy(type, includeInactive, context);
            return this;
        }

        public ScopeArgConditionCopyNonLazyBinder FromComponentInNewPrefab(UnityEngine.Object prefab)
        {
            if (prefab == null)
            {
                throw new ZenjectException("FromComponentInNewPrefab for " + BindInfo.Describe() + " was given a null prefab");
            }

            BindInfo.Provider = (context, type) => BindInfo.Container.ComponentFromNewPrefab(prefab, type, BindInfo.Arguments);
            return this;
        }

        protected ScopeArgConditionCopyNonLazyBinder FromInstanceBase(object instance)
        {
            // Zenject does not inject a FromInstance object; a MonoBehaviour is injected as a scene object would be.
            if (instance is UnityEngine.MonoBehaviour)
            {
                BindInfo.Container.QueueForInject(instance);
            }

            BindInfo.Provider = (context, type) =>
            {
                BindInfo.Container.LazyInject(instance);
                return instance;
            };
            return this;
        }
    }

    public class FromBinderNonGeneric : FromBinder
    {
        internal FromBinderNonGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ScopeArgConditionCopyNonLazyBinder FromInstance(object instance)
        {
            return FromInstanceBase(instance);
        }
    }

    public class FromBinderGeneric<TContract> : FromBinder
    {
        internal FromBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ScopeArgConditionCopyNonLazyBinder FromInstance(TContract instance)
        {
            return FromInstanceBase(instance);
        }

        public ScopeArgConditionCopyNonLazyBinder FromMethod(Func<InjectContext, TContract> method)
        {
            BindInfo.Provider = (context, type) => method(context);
            return this;
        }

        public ScopeArgConditionCopyNonLazyBinder FromFactory<TFactory>()
            where TFactory : IFactory<TContract>
        {
            BindInfo.Provider = (context, type) =>
            {
                var factory = (TFactory)BindInfo.Container.InstantiateInternal(typeof(TFactory), BindInfo.Arguments, context, null);
                return factory.Create();
            };
            return this;
        }
    }

    public class ConcreteBinderGeneric<TContract> : FromBinderGeneric<TContract>
    {
        internal ConcreteBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public FromBinderGeneric<TConcrete> To<TConcrete>()
            where TConcrete : TContract
        {
            BindInfo.ToType = typeof(TConcrete);
            return new FromBinderGeneric<TConcrete>(BindInfo);
        }
    }

    public class ConcreteIdBinderGeneric<TContract> : ConcreteBinderGeneric<TContract>
    {
        internal ConcreteIdBinderGeneric(BindInfo bindInfo) : base(bindInfo)
        {
        }

        public ConcreteBinderGeneric<TContract> WithId(object identifier)
        {
            BindInfo.Identifier = identifier;
            return this;
        }
    }
}
