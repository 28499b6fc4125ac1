// Stand-in for Zenject.BindInfo (Zenject 5): one binding statement, filled in by the fluent binders and read by
// DiContainer when it resolves (contracts, id, concrete type, how to get the object, scope, condition, arguments).
using System;
using System.Collections.Generic;

namespace Zenject
{
    public enum ScopeTypes
    {
        Unset,
        Transient,
        Singleton,
        Cached
    }

    internal sealed class BindInfo
    {
        public readonly DiContainer Container;
        public readonly List<Type> ContractTypes;
        public readonly Dictionary<Type, object> Cache = new Dictionary<Type, object>();
        public object Identifier;
        public Type ToType;
        public ScopeTypes Scope;
        public Func<InjectContext, bool> Condition;
        public List<object> Arguments = new List<object>();
        public bool NonLazy;

        // How the object is obtained: null means "construct ToType with new and inject it".
        public Func<InjectContext, Type, object> Provider;

        public BindInfo(DiContainer container, List<Type> contractTypes)
        {
            Container = container;
            ContractTypes = contractTypes;
        }

        public string Describe()
        {
            return string.Join(", ", ContractTypes.ConvertAll(TypeNames.Pretty)) + (Identifier == null ? "" : " (id '" + Identifier + "')");
        }
    }
}
