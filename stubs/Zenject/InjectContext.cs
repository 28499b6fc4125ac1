// Stand-in for Zenject.InjectContext (Zenject 5): what is being resolved, for whom, and in which container.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenject
{
    public class InjectContext
    {
        public InjectContext(DiContainer container, Type memberType) : this(container, memberType, null)
        {
        }

        public InjectContext(DiContainer container, Type memberType, object identifier) : this(container, memberType, identifier, false)
        {
        }

        public InjectContext(DiContainer container, Type memberType, object identifier, bool optional)
        {
            Container = container;
            MemberType = memberType;
            Identifier = identifier;
            Optional = optional;
        }

        public DiContainer Container { get; set; }

        public Type MemberType { get; set; }

        public object Identifier { get; set; }

        public bool Optional { get; set; }

        public string MemberName { get; set; }

        public Type ObjectType { get; set; }

        public object ObjectInstance { get; set; }

        public InjectContext ParentContext { get; set; }

        public IEnumerable<InjectContext> ParentContexts
        {
            get
            {
                for (InjectContext c = ParentContext; c != null; c = c.ParentContext)
                {
                    yield return c;
                }
            }
        }

        public string GetObjectGraphString()
        {
            var lines = new List<string>();
            foreach (InjectContext c in new[] { this }.Concat(ParentContexts).Reverse())
            {
                string line = c.ObjectType == null ? null : TypeNames.Pretty(c.ObjectType);
                if (line != null && (lines.Count == 0 || lines[lines.Count - 1] != line))
                {
                    lines.Add(line);
                }
            }

            lines.Add(TypeNames.Pretty(MemberType));
            return string.Join("\n", lines);
        }
    }

    internal static class TypeNames
    {
        public static string Pretty(Type type)
        {
            if (type == null)
            {
                return "null";
            }

            string name = type.IsNested ? Pretty(type.DeclaringType) + "." + type.Name : type.Name;
            if (!type.IsGenericType)
            {
                return name;
            }

            int tick = name.LastIndexOf('`');
            return (tick >= 0 ? name.Substring(0, tick) : name)
                + "<" + string.Join(", ", type.GetGenericArguments().Select(Pretty)) + ">";
        }
    }
}
