// Stand-in for UnityEngine.Resources (Unity engine): a ScriptableObject is read from Resources/<path>.json
// (else Resources/<TypeName>.json, else blank); other types get a blank placeholder named after the path
// (a prefab whose shape a job needs is described by Resources/<path>.json: "$children" with their components).
// Loads are cached per path and type, as Unity returns the same asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (_loaded.TryGetValue((path, systemTypeInstance), out Object o) && !Object.IsNull(o)) return o;
            string name = Path.GetFileName(path);
            if (typeof(ScriptableObject).IsAssignableFrom(systemTypeInstance))
            {
                ScriptableObject so = Placeholders.NewScriptableObject(systemTypeInstance);
                if (so != null)
                {
                    bool own = File.Exists(Placeholders.ResourcePath(path));
                    Placeholders.ApplyJson(so, own ? path : systemTypeInstance.Name);
                    Placeholders.Fill(so);
                    so.name = name;
                    so.Wake();
                }

                o = so;
            }
            else
            {
                o = Placeholders.Create(systemTypeInstance == typeof(Object) ? typeof(GameObject) : systemTypeInstance, name, true);
                string described = Placeholders.ResourcePath(path);
                if (o is GameObject prefab && File.Exists(described)) Placeholders.Populate(prefab.transform, File.ReadAllText(described));
            }

            _loaded[(path, systemTypeInstance)] = o;
            return o;
        }

        internal static void ClearCache() => _loaded.Clear();

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.SetDone();
            return op;
        }
    }
}
