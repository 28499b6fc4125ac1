/*
 * Maps enemy uids to resource names and loads or releases their prefabs through ResourceLoader,
 * with paths of the form "folder/resource". GetPrefab returns the matching prefab, or the prefab
 * of the second list entry when the uid is empty, unmatched or the lookup throws. That entry is
 * loaded on every call before the lookup. DisposeUid unloads one uid's resource, and DisposeAll
 * unloads every listed one.
 */
using System;
using System.Collections.Generic;
using ResourceManager;
using ModestTree;
using UnityEngine;

namespace Survival.Ai.Enemy.Models
{
    [CreateAssetMenu(menuName = "Enemy/EnemyPrefab", fileName = "EnemyPrefab")]
    public class EnemyPrefab : ScriptableObject
    {
        [Serializable]
        private class PrefabData
        {
            public string Uid;
            public string Resource;
        }
        
        [SerializeField] private string _folder;
        [SerializeField] private List<PrefabData> _prefabs;

        public GameObject GetPrefab(string uid)
        {
            // Needs at least two entries; otherwise the indexer throws before any lookup.
            var spider = Get(_prefabs[1]);
            if (uid.IsEmpty())
            {
                Debug.LogError($"[EnemyPrefabs] you try get enemy prefabData with empty Uid :(");
                return spider;
            }

            try
            {
                var find = _prefabs.Find(x => x.Uid.Equals(uid));
                if (find != null)
                {
                    return Get(find);
                }

                Debug.LogError($"Добавьте настройки префаба врага {uid} в файл Settings/Enemy/EnemyPrefabs");
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }

            return spider;
        }

        public void DisposeUid(string uid)
        {
            var prefabData = _prefabs.Find(p => p.Uid == uid);
            if (prefabData == null)
            {
                Debug.LogErrorFormat("[{0}] can't dispose enemy with uid = {1}", GetType(), uid);
                return;
            }

            Dispose(prefabData.Resource);
        }

        public void DisposeAll()
        {
            foreach (var prefabData in _prefabs)
            {
                Dispose(prefabData.Resource);
            }
        }

        private void Dispose(string resource)
        {
            var assetBundle = GetPath(resource);
            
            
            ResourceLoader.Unload(assetBundle);
        }

        private GameObject Get(PrefabData enemy)
        {
            var bundle = GetPath(enemy.Resource);

            return ResourceLoader.Get<GameObject>(bundle);
        }

        private string GetPath(string file)
        {
            // Example: folder "Enemies" and resource "Crab" give "Enemies/Crab".
            var bundle = $"{_folder}/{file}";
            return bundle;
        }
    }
}
