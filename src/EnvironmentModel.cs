/*
 * Scene component that exposes an island's authored anchor transforms for drop containers,
 * enemies, trash and resources, plus its own prebuilt drop containers. Each place getter takes a
 * slot number and falls back to this component's own transform when the number is outside its
 * array. A Place of -1 or an index past the authored slots therefore still yields a position. The
 * GetMax methods report how many slots each array holds.
 */
using System.Collections.Generic;
using System.Linq;
using DropContainers;
using DefaultNamespace.Survival.Islands;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data.Enemies;
using Things.Models;
using UnityEngine;

namespace Survival.Islands.Data
{
    public class EnvironmentModel : MonoBehaviour
    {
        [SerializeField] public bool DisableGrass;

        [SerializeField]
        private Transform[] _placesForDropContainers;
        [SerializeField]
        private Transform[] _placesForEnemy;
        [SerializeField]
        private Transform[] _placesForTrash;
        [SerializeField]
        private Transform[] _placesForResources;

        [SerializeField]
        private DropContainerComponent[] _myDropContainers;

        [SerializeField]
        private Transform[] _resOnIslandPlaces;

        /// <summary>
        /// Out-of-range slots, including the -1 default of DropContainersForIsland.Place, return
        /// this object's transform instead of throwing.
        /// </summary>
        public Transform GetPlaceForDropContainer(int place)
        {
            if (place < 0 || place >= _placesForDropContainers.Length)
                return transform;

            return _placesForDropContainers[place];
        }

        public Transform GetPlaceForEnemy(int place)
        {
            if (place < 0 || place >= _placesForEnemy.Length)
                return transform;

            return _placesForEnemy[place];
        }

        public Transform GetPlaceForTrash(int place)
        {
            if (place < 0 || place >= _placesForTrash.Length)
                return transform;

            return _placesForTrash[place];
        }

        public Transform GetPlaceForResources(int place)
        {
            if (place < 0 || place >= _placesForResources.Length)
                return transform;

            return _placesForResources[place];
        }

        public Transform GetPlaceForResOnIsland(int place)
        {
            if (place < 0 || place >= _resOnIslandPlaces.Length)
                return transform;

            return _resOnIslandPlaces[place];
        }

        /// <summary>
        /// Counts authored trash anchors, the upper bound for valid slot numbers in
        /// GetPlaceForTrash.
        /// </summary>
        public int GetMaxTrashPlaces()
        {
            return _placesForTrash.Length;
        }

        /// <summary>
        /// Returns a new list, so callers can add or remove entries without changing the serialized
        /// array.
        /// </summary>
        public List<DropContainerComponent> GetMyDropContainers()
        {
            return _myDropContainers.ToList();
        }

        public int GetMaxEnemyPlaces()
        {
            return _placesForEnemy.Length;
        }

        public int GetMaxDropPlaces()
        {
            return _placesForDropContainers.Length;
        }

        /// <summary>
        /// This count and the next treat a null array as zero slots.
        /// </summary>
        public int GetMaxResourcesPlaces()
        {
            return _placesForResources == null ? 0 : _placesForResources.Length;
        }

        public int GetMaxResOnIslandPlaces()
        {
            return _resOnIslandPlaces == null ? 0 : _resOnIslandPlaces.Length;
        }
    }
}
