// Stand-in for UnityEngine.ScriptableObject (Unity engine): data assets; CreateInstance fills blank placeholders.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => Create(type, false);

        internal static ScriptableObject Create(Type type, bool fromResources)
        {
            if (type.IsAbstract) return null;
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity leaves the name of a created instance empty, while this stub names it after
            // the type.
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
