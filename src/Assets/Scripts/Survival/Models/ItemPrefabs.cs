/*
 * Asset mapping uids to prefab objects for IPrefabProvider; Get returns the object of the single
 * entry with that uid and throws when none or several match.
 */
using System;
using UnityEngine;
using System.Linq;

namespace Survival.Models
{
    [CreateAssetMenu(menuName = "Item Prefabs", fileName = "ItemPregabs")]
    public class ItemPrefabs : ScriptableObject, IPrefabProvider
    {
        [Serializable]
        public class Prefab
        {
            public string Uid;
            public GameObject Object;
        }

        [SerializeField] private Prefab[] _icons;

        public GameObject Get(string uid)
        {
            return _icons.Single(x => x.Uid == uid).Object;
        }
    }
}
