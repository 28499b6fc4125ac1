/*
 * Holds per-island enemy tables and rolls which enemies spawn. EnemiesOnIslands finds an island's
 * EnemiesOnIsland by Index, and GetEnemies picks a random number of distinct entries between Min
 * and Max. Each pick is weighted by Chance and drawn without replacement from a list of clones,
 * and each picked entry adds its EnemyIndex once per unit of its own random count.
 */
using System;
using System.Collections.Generic;
using Survival.Models;
using UnityEngine;
using UnityEngine.Serialization;

namespace Survival.Islands.Data.Enemies
{
    [Serializable]
    public class EnemiesOnIsland
    {
        [HideInInspector] public string Header;
        [HideInInspector] public Index Index;
        public int Min;
        public int Max;
        public List<EnemyOnIsland> Enemies;

        /// <summary>
        /// Sets Header from the Index uid, e.g. archipelago 2, island 5 gives "2.5".
        /// </summary>
        public void Initialize()
        {
            Header = Index.GetUid();
        }
    }

    [CreateAssetMenu(menuName = "Enemy/EnemiesOnIslands", fileName = "EnemiesOnIslands")]
    public class EnemiesOnIslands : DownloadableScriptableObject
    {
        [FormerlySerializedAs("_eoi")]
        [SerializeField] private List<EnemiesOnIsland> _eoi;

        /// <summary>
        /// Matches on Index equality, which compares archipelago and island only; a miss is logged
        /// and yields null.
        /// </summary>
        public EnemiesOnIsland Get(Index index)
        {
            EnemiesOnIsland islandEnemies = _eoi.Find(e => e.Index == index);
            if (islandEnemies == null)
            {
                Debug.Log($"[EnemiesOnIslands] can't find island with index = {index.GetUid()}");
                return null;
            }

            return islandEnemies;
        }

        public List<Ai.Enemy.Models.EnemyIndex> GetEnemies(Index islandIndex)
        {
            List<Ai.Enemy.Models.EnemyIndex> result = new List<Ai.Enemy.Models.EnemyIndex>();

            var islandEnemies = Get(islandIndex);
            if (islandEnemies == null)
                return result;

            int all = islandEnemies.Enemies.Count;

            if (all <= 0)
            {
                Debug.LogError("[EnemiesOnIslandManager] islandEnemies.Enemies.Count <= 0. Return empty enemies list.");
                return result;
            }

            // factor sums all Chance weights, and copy holds clones that the draw below removes as
            // they are picked.
            var factor = 0;
            var copy = new List<EnemyOnIsland>();
            foreach (var predator in islandEnemies.Enemies)
            {
                factor += predator.Chance;
                copy.Add(predator.Clone());
            }

            // The int overload of Random.Range excludes its upper bound, hence Max + 1; the count
            // is capped at the number of entries because each entry is picked at most once.
            var length = UnityEngine.Random.Range(islandEnemies.Min, islandEnemies.Max + 1);
            if (length > all)
                length = all;
            // Stops early once the remaining weights sum to zero, e.g. when every leftover entry
            // has Chance 0.
            while (length > 0 && factor > 0)
            {
                var rand = UnityEngine.Random.Range(0, factor);

                var start = 0f;
                for (int i = 0, count = copy.Count; i < count; i++)
                {
                    var enemy = copy[i];
                    // Walks cumulative weight bands: with Chances 3 and 1 (factor 4), rand 0 to 2
                    // picks the first entry and rand 3 picks the second.
                    if (rand >= start && rand < start + enemy.Chance)
                    {
                        var itemsToTake = enemy.GetCount();
                        for (int j = 0, c = itemsToTake; j < c; j++)
                        {
                            result.Add(enemy.Index);
                        }

                        // Removing the pick together with its weight keeps later draws inside the
                        // bands of the remaining entries.
                        copy.RemoveAt(i);
                        factor -= enemy.Chance;
                        length--;
                        break;
                    }
                    else
                        start += copy[i].Chance;
                }
            }

            return result;
        }

        /// <summary>
        /// Empties the serialized list in place.
        /// </summary>
        public override void Clear()
        {
            _eoi.Clear();
        }
    }

    [Serializable]
    public class EnemyOnIsland
    {
        [HideInInspector] public string Header;

        [HideInInspector] public Ai.Enemy.Models.EnemyIndex Index;

        public int Min;
        public int Max;
        public int Chance;

        public string Uid
        {
            get { return Index.ToString(); }
        }

        /// <summary>
        /// Inclusive of Max: Min 1 and Max 3 yield 1, 2 or 3.
        /// </summary>
        public int GetCount()
        {
            return UnityEngine.Random.Range(Min, Max + 1);
        }

        /// <summary>
        /// Field-by-field copy, used by GetEnemies to build its working list.
        /// </summary>
        public EnemyOnIsland Clone()
        {
            return new EnemyOnIsland()
            {
                Header = Header,
                Index = Index,
                Min = Min,
                Max = Max,
                Chance = Chance
            };
        }
    }
}
