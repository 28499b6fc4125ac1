/*
 * Spawns enemies and tracks them by the instance id of the body's first child, the object that
 * managers and drop containers work with. Create loads the prefab for the uid, instantiates it
 * with injection under the "Enemies" root made in Initialize, places the child and attaches a
 * disabled drop container. It then builds a manager of the uid's TypeManager, registers it and
 * starts it. Destroy and DestroyAllEnemies remove health bars, destroy the whole instantiated
 * prefab (the child's parent), release asset bundles and call the manager's Destroy.
 */
using System;
using System.Collections.Generic;
using ModestTree;
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Interfaces;
using UnityEngine;
using Object = UnityEngine.Object;
using Survival.Ai.Enemy.Models;
using Survival.Islands.Data.Enemies;
using Survival.Ai.Crab;
using DamageSystem.HelthBar;
using DropContainers;
using Statistics.Signals;
using Survival.Ai.Spider;
using Survival.Signals;
using DefaultNamespace.Survival.Ai.Enemy.ZombieAI;
using DefaultNamespace.Survival.Ai.Enemy.ZombieCommando;
using DefaultNamespace.Survival.Ai.Enemy.ZombieCommandoOnRaft;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft;
using DefaultNamespace.Survival.Ai.EnemyShark;
using Zenject;
using Acme.Utils;

namespace Survival.Ai.Enemy
{
    public class EnemyFabric : IInitializable
    {
        private readonly EnemyPrefab _enemyPrefab;
        private readonly Managers _managers;
        private readonly EnemyModels _enemy;
        private readonly DiContainer _di;
        private readonly HealthBarManager _barManager;
        private readonly StatisticsInc _statisticsInc;

        private readonly DropContainerManager _containerManager;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly GameTimer _gameTimer;

        private Transform _parent;

        /// <summary>
        /// Keys are GetInstanceID of the child enemy object, not of the instantiated root.
        /// </summary>
        private Dictionary<int, IEnemyManager> _enemies;

        private bool _isQuest32;

        public EnemyFabric(EnemyPrefab modelEnemy, EnemyModels enemy, HealthBarManager barManager,
                           DiContainer di, StatisticsInc statisticsInc,
                           DropContainerManager containerManager, EnemyDestroy enemyDestroy,
                           GameTimer gameTimer, Managers managers)
        {
            _enemyPrefab = modelEnemy;
            _managers = managers;
            _enemy = enemy;
            _di = di;
            _barManager = barManager;
            _statisticsInc = statisticsInc;
            _containerManager = containerManager;
            _enemyDestroy = enemyDestroy;
            _gameTimer = gameTimer;
            _enemies = new Dictionary<int, IEnemyManager>();
        }

        public void Initialize()
        {
            CreateParent();
        }

        private void CreateParent()
        {
            _parent = new GameObject("Enemies").transform;
        }

        /// <summary>
        /// player true records a kill statistic; false fires EnemyDestroy instead, which OnDie
        /// already fires itself before calling with the default.
        /// </summary>
        public void Destroy(GameObject obj, bool player = true)
        {
            if (!obj)
            {
                return;
            }

            // The parent is the instantiated prefab root, so destroying it removes the whole body.
            var parent = obj.transform.parent.gameObject;

            if (!parent)
            {
                return;
            }

            var id = obj.GetInstanceID();

            // Ids not registered are ignored, so once an entry is removed, later calls for the
            // same body, such as from the container's OnDestroy, return here.
            if (!_enemies.ContainsKey(id))
            {
                return;
            }
            try
            {
                var enemy = _enemies[id];

                if (player)
                {
                    _statisticsInc.Fire("player.enemyKills");
                }
                else
                {
                    _enemyDestroy.Fire(enemy);
                }
                
                _barManager.Remove(obj);
                Object.Destroy(parent.gameObject);
                // Index.Uid is the plain uid used for prefab lookup, not the "uid.level" form.
                _enemyPrefab.DisposeUid(enemy.GetModel.Index.Uid);

                // Checked again because the signal handlers fired above may already have removed
                // the entry.
                if (_enemies.ContainsKey(id))
                {
                    enemy.Destroy();
                    _enemies.Remove(id);
                }
            }
            catch (System.Collections.Generic.KeyNotFoundException e)
            {
                Debug.LogError("[EnemyFabric] Destroy| Not key " + e.Message);
            }
        }

        public void DestroyAllEnemies()
        {
            lock (_enemies)
            {
                try
                {
                    // If a handler changes the dictionary during enumeration, the loop throws
                    // InvalidOperationException; it is caught and Clear still runs for the rest.
                    foreach (var id in _enemies.Keys)
                    {
                        if (_enemies.TryGetValue(id, out var enemy))
                        {
                            _barManager.Remove(enemy.GetObject);
                            _enemyDestroy.Fire(enemy);

                            // A Unity object that has already been destroyed compares equal to
                            // null here, so it is skipped.
                            if (enemy.GetObject != null)
                            {
                                Object.Destroy(enemy.GetObject.transform.parent.gameObject);
                            }

                            enemy.Destroy();
                        }
                    }
                }
                catch (InvalidOperationException e)
                {
                    Debug.LogError("[EnemyFabric] DestroyAllEnemies|" + e.Message);
                }

                _enemies.Clear();
                // Releases the bundle of every configured prefab, not only of live enemies.
                _enemyPrefab.DisposeAll();
            }
        }

        public IEnemyManager GetManager(GameObject obj)
        {
            int id = obj.GetInstanceID();

            return GetManager(id);
        }

        public IEnemyManager GetManager(int id)
        {
            // Returns null for ids that are not registered.
            return !_enemies.TryGetValue(id, out var manager) ? null : manager;
        }

        public Dictionary<int, IEnemyManager> GetManagers()
        {
            // Returns the live dictionary itself, so changes made by callers affect the fabric's
            // registry.
            return _enemies;
        }

        /// <summary>
        /// Compares with GetTruncateUid, which is "uid.level", so for uid X at level 2 only "X.2"
        /// matches.
        /// </summary>
        public bool HasManager(string uid)
        {
            foreach (var item in _enemies)
            {
                if (item.Value.GetTruncateUid.Equals(uid))
                {
                    return true;
                }
            }

            return false;
        }

        public IEnemyManager Create(EnemyIndex index, Vector3 point, Vector3 angle)
        {
            // A null or empty index gives null, so callers must check the result.
            if (index == null || index.Uid.IsEmpty())
            {
                Debug.LogError($"[EnemyFabric] try to create enemy with corrupt Index = '{index?.ToString()}'");
                return null;
            }

            var prefab = _enemyPrefab.GetPrefab(index.Uid);

            // InstantiatePrefab injects dependencies into the new body's components.
            GameObject body = _di.InstantiatePrefab(prefab);
            body.SetActive(true);
            body.transform.SetParent(_parent);

            body.tag = "Enemy";
            body.layer = LayerMask.NameToLayer("Enemy");

            var model = _enemy.Get(index);
            var manager = GetManager(index.Uid);

        
            body.transform.localScale = Vector3.one * model.Scale;

            // The first child is the enemy object; positioning, the registry key and the manager
            // all use it.
            var enemy = body.transform.GetChild(0).gameObject;
            enemy.transform.position = point;
            enemy.transform.eulerAngles = angle;

            var containerComponent = enemy.AddComponent<DropContainerComponent>();
            containerComponent.TypeDropContainers = TypeDropContainers.Enemy;
            containerComponent.Uid = model.ContainerId;
            _di.Inject(containerComponent);
            // Kept disabled until OnDie or MakeDropContainer enables it.
            containerComponent.enabled = false;
            _containerManager.CreateContainer(enemy);

            // When the container is destroyed, the enemy is removed and counted as a player kill.
            containerComponent.OnDestroy += () => Destroy(enemy, true);

            manager.Initialiaze(enemy, model);
            _enemies.Add(enemy.GetInstanceID(), manager);

            manager.StartEnemy();

            // An enemy spawned during a pause starts paused, except Shark.
            if (_gameTimer.IsPause && index.Uid!="Shark")
            {
                manager.Pause();
            }

            return manager;
        }

        private IEnemyManager GetManager(TypeManager type)
        {
            IEnemyManager manager;

            switch (type)
            {
                case TypeManager.Crab:
                    manager = new CrabManager();
                    break;
                case TypeManager.Spider:
                    manager = new EnemyManager();
                    break;
                case TypeManager.ZombieTutorial:
                    manager = new ManagerZombie();
                    break;
                case TypeManager.ZombieSwimmer:
                    manager = new ManagerSwimmer();
                    break;
                case TypeManager.ZombieSwimmerOnRaft:
                    manager = new ManagerSwimmerOnRaft();
                    break;
                case TypeManager.ZombieCommando:
                    manager = new ManagerCommando();
                    break;
                case TypeManager.ZombieCommandoOnRaft:
                    manager = new ManagerCommandoOnRaft();
                    break;
                case TypeManager.ZombieSoldier:
                    manager = new ManagerZombieSoldier();
                    break;
                case TypeManager.ZombieWalking:
                    manager = new ManagerZombieSoldierWalking();
                    break;
                case TypeManager.Shark:
                    manager = new ManagerEnemyShark();
                    break;
                default:
                    // A TypeManager without a case here throws.
                    throw new ArgumentOutOfRangeException("Не определено создание менеджера врага в EnemyFabric",
                        type, null);
            }

            // Fills the manager's [Inject] fields, such as signals and analytics, before
            // Initialiaze uses them.
            _di.Inject(manager);

            return manager;
        }

        private TypeManager GetTypeManager(string uid)
        {
            return _managers.Get(uid).Manager;
        }

        private IEnemyManager GetManager(string uid)
        {
            return GetManager(GetTypeManager(uid));
        }
    }
}
