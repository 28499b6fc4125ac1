/*
 * Settings asset giving, per island type, the maximum number of enemy, trash and container places,
 * and listing trash kinds with their probability values. Types without a MaxPlaces entry report
 * zero for every maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Settings/Islands objects settings", fileName = "IslandsObjectSettings")]
    public class IslandsEnvironmentObjects : ScriptableObject
    {
        [SerializeField]
        private MaxPlaces[] _maxPlaces;

        [SerializeField] [Header("Островная живность и окружение")]
        private Enemy[] _enemy;
        [SerializeField]
        private Trashes[] _trashes;

        public int GetMaxEnemiesPlacesForIsland(IslandTypes type)
        {
            var place = GetPlace(type);
            return place != null ? place.MaxEnemy : 0;
        }

        public int GetMaxTrashPlacesForIsland(IslandTypes type)
        {
            var place = GetPlace(type);
            return place != null ? place.MaxTrash : 0;
        }


        public int GetMaxContainerPlacesForIsland(IslandTypes type)
        {
            var place = GetPlace(type);
            return place != null ? place.MaxContainer : 0;
        }

        /// <summary>
        /// The first entry wins if a type is listed twice; no entry gives null, which the getters
        /// turn into 0.
        /// </summary>
        private MaxPlaces GetPlace(IslandTypes island)
        {
            return _maxPlaces.FirstOrDefault(x => x.ForIsland == island);
        }


        /// <summary>
        /// Returns a new list copied from the serialized array.
        /// </summary>
        public List<Trashes> GetAvailableTrash()
        {
            return _trashes.ToList();
        }

        /// <summary>
        /// Trash kind uid with its integer Probability value.
        /// </summary>
        [Serializable]
        public class Trashes {
            public string Uid;
            public int Probability;
        }
        [Serializable]
        private class MaxPlaces
        {
            public IslandTypes ForIsland;

            public int MaxEnemy;
            public int MaxTrash;
            public int MaxContainer;
        }
    }
}
