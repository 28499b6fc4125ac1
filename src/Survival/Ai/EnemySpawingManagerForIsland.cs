/*
 * Keeps a list of the enemies created for the current island so that they can all be removed
 * together. Spawn and CreateCrab both build through the fabric and pass the result to Add, which
 * records only non-null enemies; RemoveAllEnemies destroys the recorded ones and empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data.Enemies;
using UnityEngine;

namespace Survival.Ai
{
    // Spawns the enemies and crabs of the island the player is on, and removes them when the island is left.
    public class EnemySpawingManagerForIsland
    {
        private readonly EnemyFabric _fabric;
        private readonly EnemyModels _models;
        private readonly Managers _managers;
        private readonly List<IEnemyManager> _enemies = new List<IEnemyManager>();

        public EnemySpawingManagerForIsland(EnemyFabric fabric, EnemyModels models, Managers managers)
        {
            _fabric = fabric;
            _models = models;
            _managers = managers;
        }

        public IEnemyManager Spawn(EnemyIndex index, Transform place)
        {
            return Add(_fabric.Create(index, place.position, place.eulerAngles));
        }

        public void CreateCrab(Vector3 point)
        {
            // The first enemy manager of type Crab gives the Uid, and the first model whose Index
            // carries that Uid gives the index to create. If either lookup finds nothing, no crab
            // spawns.
            var crab = _managers.GetEnemiesManagers().FirstOrDefault(m => m.Manager == TypeManager.Crab);
            var model = crab == null ? null : _models.GetAll().FirstOrDefault(m => m.Index != null && m.Index.Uid == crab.Uid);
            if (model == null)
            {
                Debug.LogError("[EnemySpawingManagerForIsland] no enemy model with a Crab manager");
                return;
            }

            // Crabs face a random direction around the vertical axis, from 0 to 360 degrees.
            Add(_fabric.Create(model.Index, point, new Vector3(0f, Random.Range(0f, 360f), 0f)));
        }

        public void RemoveAllEnemies()
        {
            foreach (var enemy in _enemies)
            {
                var obj = enemy.GetObject;
                // Enemies whose object is gone, or that the fabric no longer maps to a manager,
                // are skipped; the list is cleared either way.
                if (obj != null && _fabric.GetManager(obj) != null)
                {
                    _fabric.Destroy(obj, false);
                }
            }

            _enemies.Clear();
        }

        private IEnemyManager Add(IEnemyManager enemy)
        {
            if (enemy != null)
            {
                _enemies.Add(enemy);
            }

            return enemy;
        }
    }
}
