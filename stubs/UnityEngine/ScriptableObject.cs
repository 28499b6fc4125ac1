// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets; CreateInstance fills blank placeholders.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type) => Create(type, false);

        public static ScriptableObject CreateInstance(string className)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in Placeholders.SafeTypes(asm))
                {
                    if (t.Name == className && typeof(ScriptableObject).IsAssignableFrom(t)) return CreateInstance(t);
                }
            }

            return null;
        }

        internal static ScriptableObject Create(Type type, bool fromResources)
        {
            if (type.IsAbstract) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = type.Name;
            PlayerLoop._scriptableObjects.Add(so);
            if (fromResources) Placeholders.ApplyJson(so, type.Name);
            Placeholders.Fill(so);
            so.Wake();
            return so;
        }

        internal void Wake()
        {
            PlayerLoop.Call(this, PlayerLoop.Message(GetType(), "Awake"));
            PlayerLoop.Call(this, PlayerLoop.Message(GetType(), "OnEnable"));
        }
    }
}
