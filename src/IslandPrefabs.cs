/*
 * Asset of island prefabs keyed by island type, together with the item catalog used for trophies.
 * It resolves prefab resource paths as resourcePath/IslandPath, and DisposeIsland unloads that
 * same path through ResourceManager.ResourceLoader. Map icon and picture getters return null or
 * "otmel" for unknown types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Enemy/Islands", fileName = "Islands")]
    public class IslandPrefabs : ScriptableObject
    {
        [SerializeField]
        private Items _items;

        [SerializeField]
        private string _resourcePath;

        [SerializeField]
        private IslandResource[] _resource;

        public IslandResource GetIsland(IslandTypes type)
        {
            // SingleOrDefault throws if two entries share a type; no match gives null.
            var island = _resource.SingleOrDefault(x => x.Type == type);
            if (island != null)
                return island;
            return null;
        }

        public void DisposeIsland(IslandTypes type)
        {
            // Unknown types are ignored rather than unloaded.
            var island = GetIsland(type);

            if (island == null)
                return;

            var path = GetPath(island);
            ResourceManager.ResourceLoader.Unload(path);
        }

        public string GetPath(IslandResource island)
        {
            // An empty IslandPath falls back to the prefab's name, e.g. resourcePath "Islands" and
            // View "Reef" give "Islands/Reef".
            var islandPath = island.IslandPath;
            if (islandPath == string.Empty)
                islandPath = island.View.name;

            var path = string.Format("{0}/{1}", _resourcePath, islandPath);
            return path;
        }

        /// <summary>
        /// Returns one item per trophy in the same order; null or empty entries are looked up as
        /// "Nothing".
        /// </summary>
        public Item[] GetItems(List<string> trophies)
        {
            Item[] result = new Item[trophies.Count];
            for (int i = 0; i < result.Length; i++)
            {
                string t = trophies[i];
                if (string.IsNullOrEmpty(t))
                    t = "Nothing";
                result[i] = _items.Get(t);
            }

            return result;
        }

        public Sprite GetMapIcon(IslandTypes type)
        {
            var island = GetIsland(type);

            return island == null ? null : island.MapIcon;
        }

        public string GetPicture(IslandTypes type)
        {
            var island = GetIsland(type);
            if (island == null || string.IsNullOrEmpty(island.Picture))
                return "otmel";
            return island.Picture;
        }

        [Serializable]
        public class IslandResource
        {
            public IslandTypes Type;
            public GameObject View;
            public string IslandPath;
            public string Picture;
            public Sprite MapIcon;
        }
    }
}
