/*
 * Downloadable asset of per-island requirements: needed items, a water, food and time cost, and a
 * prize with its probability value. Lookups match on Index equality. GetCost falls back first to
 * the first entry's cost and then to an all-zero cost.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data
{
    [CreateAssetMenu(menuName = "Islands/IslandRequired", fileName = "IslandRequired")]
    public class IslandRequired : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_requirements")]
        [SerializeField]
        private List<IslandRequiredModel> _requirements;

        public IslandRequiredModel GetRequirements(Index number)
        {
            // Returns null when no entry matches.
            return _requirements.Find(r => r.Index == number);
        }

        public override void Clear()
        {
            // Empties the list in place.
            _requirements.Clear();
        }

        public IslandRequiredModel.CostModel GetCost(Index island)
        {
            var req = _requirements.Find((r) => r.Index == island);
            if (req != null)
                return req.Cost;
            // A missing island is logged, then served the first entry's cost.
            Debug.LogError("[IslandRequired] can't find Cost for island " + island);
            if (_requirements != null && _requirements.Count > 0)
                return _requirements[0].Cost;

            Debug.LogError("[IslandRequired] load Islands/IslandRequired. Now it is null." + island);
            // Reached when the list has no entries; it returns a zero cost instead of null.
            return new IslandRequiredModel.CostModel()
            {
                Water = 0,
                Food = 0,
                Time = 0
            };
        }
    }

    [Serializable]
    public class IslandRequiredModel
    {
        public Index Index;
        public List<Requirement> Requirements;
        public CostModel Cost;
        public string Prize;
        public int ProbalityPrize;

        [Serializable]
        public class Requirement
        {
            public string Uid;
            public int Count;

            public bool Constructions;
        }

        [Serializable]
        public class CostModel
        {
            public int Water;
            public int Food;
            public int Time;
        }
    }
}
