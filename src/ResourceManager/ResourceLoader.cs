/*
 * A static cache from path to asset in front of Resources.Load. Get fills it. Unload only removes
 * the path from the dictionary; it does not release the asset itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ResourceManager
{
    // Loads assets by path through Unity's Resources and keeps them until Unload(path).
    public static class ResourceLoader
    {
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        public static T Get<T>(string path) where T : Object
        {
            // A cached entry is reused only if it is of type T and not destroyed; otherwise the
            // path is loaded again and overwrites the entry. A failed load logs an error, returns
            // null and caches nothing.
            if (_loaded.TryGetValue(path, out var asset) && asset is T cached && cached != null)
            {
                return cached;
            }
            var loaded = Resources.Load<T>(path);
            if (loaded == null)
            {
                Debug.LogError("[ResourceLoader] no asset at " + path);
                return null;
            }
            _loaded[path] = loaded;
            return loaded;
        }

        public static void Unload(string path)
        {
            _loaded.Remove(path);
        }
    }
}
