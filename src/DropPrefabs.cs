/*
 * Editor-configured asset listing drop resource prefabs and four groups of chest file names under
 * one folder. Chest getters turn names into "folder/name" paths through GetPath, and DisposeAll
 * unloads those same paths through ResourceManager.ResourceLoader, so loading and unloading agree
 * on the path format.
 */
using System;
using Survival.Components;
using UnityEngine;

namespace Survival.Islands.Data.Drop
{
    [CreateAssetMenu(menuName = "Islands/DropPrefabs", fileName = "DropPrefabs")]
    public class DropPrefabs : ScriptableObject
    {
        [SerializeField]
        private string _folder;
        [SerializeField]
        private GameObject[] _resources;
        [SerializeField]
        private string[] _open;
        [SerializeField]
        private string[] _closed;
        [SerializeField]
        private string[] _closed2;
        [SerializeField]
        private string[] _main;

        /// <summary>
        /// Collects the PickableComponent of each resource prefab, logging and skipping prefabs
        /// without one, then shrinks the array to the found count: with 5 prefabs and 1 missing the
        /// component, it returns 4 entries with no null gaps.
        /// </summary>
        public PickableComponent[] GetResources()
        {
            int resCount = _resources.Length;
            var pc = new PickableComponent[resCount];
            int p = 0;
            foreach (var res in _resources)
            {
                var r = res.GetComponent<PickableComponent>();
                if (r == null)
                {
                    Debug.LogError($"[DropPrefabs] can't get PickableComponent in resource {res.name}");
                    continue;
                }

                pc[p] = r;
                p++;
            }

            if (p < resCount)
            {
                Array.Resize(ref pc, p);
            }

            return pc;
        }

        public string[] GetOpenChests()
        {
            return GetPaths(_open);
        }
        public string[] GetClosedChests()
        {
            return GetPaths(_closed);
        }
        public string[] GetClosed2Chests()
        {
            return GetPaths(_closed2);
        }

        public string[] GetMainChests()
        {
            return GetPaths(_main);
        }

        /// <summary>
        /// Builds a new array of the same length, one path per name, in the same order.
        /// </summary>
        private string[] GetPaths(string[] containers)
        {
            int len = containers.Length;
            string[] res = new string[len];
            for (int i = 0; i < len; i++)
            {
                res[i] = GetPath(containers[i]);
            }

            return res;
        }

        /// <summary>
        /// Unloads every chest path in all four groups; the resource prefabs are not unloaded here.
        /// </summary>
        public void DisposeAll()
        {
            Dispose(_closed);
            Dispose(_closed2);
            Dispose(_open);
            Dispose(_main);
        }

        private void Dispose(string[] array)
        {
            foreach (var t in array)
            {
                var path = GetPath(t);
                ResourceManager.ResourceLoader.Unload(path);
            }
        }

        /// <summary>
        /// Joins folder and name with a slash, e.g. folder "Drops" and file "chest" give
        /// "Drops/chest".
        /// </summary>
        private string GetPath(string file)
        {
            var path = $"{_folder}/{file}";
            return path;
        }
    }
}
