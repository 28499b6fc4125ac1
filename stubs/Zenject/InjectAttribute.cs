// Stand-in for Zenject's InjectAttribute and InjectOptionalAttribute (Zenject 5): mark constructors, fields,
// properties, methods and parameters to inject, with an optional Id; optional ones stay untouched when nothing is bound.
using System;

namespace Zenject
{
    public abstract class InjectAttributeBase : Attribute
    {
        public object Id { get; set; }

        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Parameter
        | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectAttribute : InjectAttributeBase
    {
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field)]
    public class InjectOptionalAttribute : InjectAttributeBase
    {
        public InjectOptionalAttribute()
        {
            Optional = true;
        }
    }
}
