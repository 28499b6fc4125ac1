/*
 * Fills one island scene with drop containers, enemies, decorative trash and grass, crabs and
 * pickable resources, and keeps the island's IslandModel in step as containers are collected and
 * enemies die. Create is the entry point: it rebuilds the model's container list, places
 * containers and then enemies on slots from the EnvironmentModel, and subscribes pickup, removal,
 * enemy-death and resource signals; the level-unload signal unsubscribes them. Containers and
 * enemies each take slots through GetRandomPlace, which shares _usedPlaces and is cleared before
 * each of the two passes. Every change to the model's containers or enemies is followed by a save
 * through IslandsGenerator. Trash and resources are tracked per island id, so a repeat create for
 * the same id does nothing until the matching destroy method drops its entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using DefaultNamespace.Survival.Islands;
using DG.Tweening;
using DropContainers;
using UnityEngine;
using UnityEngine.Assertions;
using Markers;
using Markers.Models;
using Markers.Signals;
using ModestTree;
using Quests;
using Statistics.Signals;
using Survival.Ai;
using Survival.Ai.Enemy.Interfaces;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Islands.Data;
using Survival.Islands.Data.Drop;
using Survival.Islands.Data.Enemies;
using Survival.Models;
using Survival.Signals;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;
using Data = Survival.Islands.Data;
using Object = UnityEngine.Object;
using Random = System.Random;
using Installers;
using LoadLevelManager.Signals;

namespace Survival.Islands
{
    public class SpawingObjectsManagerForIsland
    {
        private readonly IslandsFabric _fabric;
        private readonly ItemGenerator _itemGenerator;
        private readonly IDataService _dataService;
        private readonly MarkerInstaller _markerInstaller;
        private readonly EnemySpawingManagerForIsland _enemySpawing;
        private readonly DropContainerManager _dropContainerManager;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private readonly RemoveDropContainer _removeDropContainer;
        private readonly EnemyDestroy _enemyDestroy;
        private readonly AnalyticsManager _analytics;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly TutorialQuestStart _tutorialQuestStart;
        private readonly StatisticsInc _statisticsInc;
        private readonly TrashPrefabs _trashPrefabs;
        private readonly UnloadLevel _unloadLevel;
        private readonly GetPickable _getPickable;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly DoPickup _doPickup;
        private readonly DropPrefabs _dropPrefabs;
        private readonly EnemiesOnIslands _enemiesOnIslands;
        private readonly IslandRequired _islandRequired;
        private readonly IslandsGenerator _islandsGenerator;
        /// <summary>
        /// Index into _model.Containers that RemoveMarkedContainer will remove; -1 means nothing is
        /// pending. Only one index is held, so a second pickup before removal overwrites the first.
        /// </summary>
        private int _forRemove = -1;
        /// <summary>
        /// Slot indices already taken in the current placement pass; GetRandomPlace reads it and
        /// appends to it.
        /// </summary>
        private readonly List<int> _usedPlaces = new List<int>();
        /// <summary>
        /// Trash and grass objects created per island id; an existing key makes CreateTrash return
        /// at once for that id.
        /// </summary>
        private readonly Dictionary<string, List<GameObject>> _trashes = new Dictionary<string, List<GameObject>>();
        /// <summary>
        /// Resource markers keyed by the resource GameObject's instance ID, the same key
        /// GetResource and DestroyResourcesOnIsland use to withdraw the marker.
        /// </summary>
        private readonly Dictionary<int, Marker> _markerForResources = new Dictionary<int, Marker>();
        private IslandModel _model;
        private EnvironmentModel _environmentModel;
        /// <summary>
        /// Keeps Listen and Unlisten idempotent, so handlers are subscribed at most once and
        /// unsubscribed only when subscribed.
        /// </summary>
        private bool _isListen;
        private int _seeObjects;
        /// <summary>
        /// Live container components: pre-placed ones from the environment first, then those
        /// instantiated from the model. Stays null until CreateDropContainers runs.
        /// </summary>
        private List<DropContainerComponent> _objects;
        /// <summary>
        /// Created lazily by CreateResources and keyed by island id.
        /// </summary>
        private Dictionary<string, List<PickableComponent>> _resources;
        private string _lastStartQuest;

        public SpawingObjectsManagerForIsland(IDataService dataService, MarkerInstaller markerInstaller, EnemySpawingManagerForIsland enemySpawing, DropContainerManager dropContainerManager, OnPickupDropContainer onPickupDropContainer, RemoveDropContainer removeDropContainer, EnemyDestroy enemyDestroy, AnalyticsManager analytics, AnalyticsRaft analyticsRaft, TutorialQuestStart tutorialQuestStart, StatisticsInc statisticsInc, TrashPrefabs trashPrefabs, UnloadLevel unloadLevel, GetPickable getPickable, ListenMarker listenMarker, UnlistenMarker unlistenMarker, DoPickup doPickup, IslandsFabric fabric, ItemGenerator itemGenerator, DropPrefabs dropPrefabs, EnemiesOnIslands enemiesOnIslands, IslandRequired islandRequired, IslandsGenerator islandsGenerator)
        {
            _dataService = dataService;
            _markerInstaller = markerInstaller;
            _enemySpawing = enemySpawing;
            _dropContainerManager = dropContainerManager;
            _onPickupDropContainer = onPickupDropContainer;
            _removeDropContainer = removeDropContainer;
            _enemyDestroy = enemyDestroy;
            _analytics = analytics;
            _analyticsRaft = analyticsRaft;
            _tutorialQuestStart = tutorialQuestStart;
            _statisticsInc = statisticsInc;
            _trashPrefabs = trashPrefabs;
            _unloadLevel = unloadLevel;
            _getPickable = getPickable;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _doPickup = doPickup;
            _fabric = fabric;
            _itemGenerator = itemGenerator;
            _dropPrefabs = dropPrefabs;
            _enemiesOnIslands = enemiesOnIslands;
            _islandRequired = islandRequired;
            _islandsGenerator = islandsGenerator;
            // These two subscriptions are made in the constructor, so quest starts and level
            // unloads are handled even before Create runs.
            _tutorialQuestStart.Listen(OnQuestStart);
            _unloadLevel.Listen(Unlisten);

        }
        
        /// <summary>
        /// With a non-null model the container list is regenerated from the table on every call,
        /// before places is checked, so a call with null places still replaces the model's
        /// containers.
        /// </summary>
        public void Create(EnvironmentModel places, IslandModel model)
        {
            _model = model;
            if (_model != null)
                _model.Containers = _fabric.CreateContainersFromTable(_model);

            if (places == null)
            {
                return;
            }
            if (_model != null)
            {
                _environmentModel = places;
                
                // If placement throws InvalidCastException, the container list is rebuilt from the
                // table and placement runs once more; an exception from the second attempt is not
                // caught here.
                try
                {
                    CreateDropContainers();
                }
                catch (InvalidCastException e)
                {
                    //перегенерируем модель и создаём заново контейнеры
                    Debug.LogError("тута что-то не так. костыль от Бориса");
                    _model.Containers = _fabric.CreateContainersFromTable(_model);
                    CreateDropContainers();
                }
                
                // Enemies are placed after containers, and signals are subscribed only after both
                // are in the scene.
                CreateEnemies();
                Listen();
            }
            else
            {
                Debug.LogError("Что-то пошло не так при создании объектов на острове!");
            }
        }

        private void Listen()
        {
            if(_isListen)
                return;
            _onPickupDropContainer.Listen(OnRemoveContainer);
            _removeDropContainer.Listen(RemoveMarkedContainer);
            _enemyDestroy.Listen(OnEnemyDestroy);
            _getPickable.Listen(GetResource);
            _isListen = true;
        }

        private void Unlisten()
        {
            if(!_isListen)
                return;
            _onPickupDropContainer.Unlisten(OnRemoveContainer);
            _removeDropContainer.Unlisten(RemoveMarkedContainer);
            _enemyDestroy.Unlisten(OnEnemyDestroy);
            _getPickable.Unlisten(GetResource);
            _isListen = false;
        }

        /// <summary>
        /// Handlers are unsubscribed first so no signal reaches this object during teardown.
        /// Enemies are removed next, then the drop prefabs are disposed, then every container in
        /// _objects is fully destroyed. Trash and resources have their own destroy methods and are
        /// not touched here.
        /// </summary>
        public void Destroy()
        {
            Unlisten();
            _enemySpawing.RemoveAllEnemies();
            Dispose();
            if (_objects == null || _objects.IsEmpty()) return;
            
            foreach (var o in _objects)
            {
                _dropContainerManager.FullDestroy(o);
            }
        }

        /// <summary>
        /// The first enemy with an empty Uid marks the whole list as corrupt; the loop stops there
        /// and the list is replaced wholesale with a fresh one from EnemiesOnIslands for this
        /// island index.
        /// </summary>
        private void CreateEnemies()
        {
            bool enemiesError = false;
            foreach (var enemyModel in _model.Enemies)
            {
                if (enemyModel.Uid.IsEmpty())
                {
                    Debug.LogError("[CreateEnemies] enemies is corrupt in Model " + _model.Index.GetUid() + ". Regenerate enemies");
                    enemiesError = true;
                    break;
                }
            }

            // Builds a single log message. For two enemies A and B it reads "Create 2 enemies\nA
            // and B and ".
            string updates = String.Empty;
            if (enemiesError)
            {
                _model.Enemies.Clear();
                _model.Enemies = _enemiesOnIslands.GetEnemies(_model.Index);
                
                updates = $"Regenerate enemies for island {_model.Index.GetUid()}\n";
            }
            
            updates += $"Create {_model.Enemies.Count} enemies\n";
            foreach (var enemyIndex in _model.Enemies)
            {
                updates += enemyIndex.ToString() + " and ";
            }
            Debug.Log(updates);
            
            //собрали и создали
            _usedPlaces.Clear();

            // After the tutorial, each model enemy gets its own random enemy slot. Before it, only
            // the first enemy is spawned, at slot 0, and the others stay in the model without
            // being spawned.
            if (TutorDone())
            {
                //на обычных островах 
                //создаём всех собранных
                foreach (var modelEnemy in _model.Enemies)
                {
                    var rand = GetRandomPlace(_environmentModel.GetMaxEnemyPlaces());
                    var transform = _environmentModel.GetPlaceForEnemy(rand);
                    var enemyManager = _enemySpawing.Spawn(modelEnemy, transform);
                    // UniqueUid links the model entry to the live enemy so OnEnemyDestroy can find
                    // and remove it later.
                    if (enemyManager != null)
                        modelEnemy.UniqueUid = enemyManager.GetUid;
                }
            }
            else
            {
                if (_model.Enemies.Count == 0)
                    return;
                var transform = _environmentModel.GetPlaceForEnemy(0);
                var firstEnemyManager = _enemySpawing.Spawn(_model.Enemies[0], transform);
                if (firstEnemyManager != null)
                    _model.Enemies[0].UniqueUid = firstEnemyManager.GetUid;
            }
        }

        private bool TutorDone()
        {
            return EventQuestStarter.TutorialDone;
        }

        /// <summary>
        /// Reserves a slot in [0, max) that is not yet in _usedPlaces. It makes up to 100 random
        /// draws, then scans for the lowest free slot. For example, with max 3 and used {0, 2}, a
        /// draw of 1 is taken; if 100 draws all miss, the scan still returns 1. When every slot is
        /// taken it logs and returns 0 without reserving it.
        /// </summary>
        private int GetRandomPlace(int max)
        {
            for (int i = 0; i < 100; i++)
            {
                int r = UnityEngine.Random.Range(0, max);
                if (!_usedPlaces.Contains(r))
                {
                    _usedPlaces.Add(r);
                    return r;
                }
            }

            for (int i = 0; i < max; i++)
            {
                if (!_usedPlaces.Contains(i))
                {
                    _usedPlaces.Add(i);
                    return i;
                }
            }
            Debug.LogError("Не найдено свободное место!");
            return 0;
        }

        /// <summary>
        /// Returns early when places is null or trash was already generated for model.id. Null
        /// entries in model.Trash are skipped.
        /// </summary>
        public void CreateTrash(IslandModel model, EnvironmentModel places)
        {
            if (places == null)
                return;
            List <GameObject> generated;
            if (_trashes.TryGetValue(model.id, out generated))
                return;
            
            generated = new List<GameObject>();
            
            foreach (var trash in model.Trash)
            {
                if(trash == null)
                    continue;
                
                // Each piece is parented to its trash slot and then dropped onto the Island layer
                // within 50 units below, sunk 0.1 and given a random yaw. If the ray misses, the
                // piece stays at the slot transform.
                var trashTransform = places.GetPlaceForTrash(trash.Place);
                var prefab = _trashPrefabs.Get(trash.Uid);
                
                var go = UnityEngine.Object.Instantiate(prefab, trashTransform, false);
                if (Physics.Raycast(go.transform.position, Vector3.down * 50, out var hit, 50, LayerMask.GetMask("Island")))
                {
                    go.transform.position = hit.point + Vector3.down * 0.1f;
                    go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, UnityEngine.Random.RandomRange(0,359),go.transform.eulerAngles.z);
                }

                generated.Add(go);
            }

            // Scatters 25 grass objects around the parent of trash slot 0, under a new "Grass"
            // object placed beside that parent. They go into the same list so DestroyTrash removes
            // them too.
            if (!places.DisableGrass)
            {
                var center = places.GetPlaceForTrash(0).parent;
                var grassParent = new GameObject("Grass").transform;
                grassParent.SetParent(center.parent, false);
                for (int i = 0; i < 25; i++)
                {
                    Vector3 randCircle = PointOnLayer.RandomInCircle("Island", center.position, 50f, 3f);
                    var go = Object.Instantiate(_trashPrefabs.GetRandomGrass(), grassParent, false);
                    var tr = go.transform;
                    tr.position = randCircle + Vector3.down * 0.01f;
                    var rand = UnityEngine.Random.Range(0, 359);
                    tr.eulerAngles = new Vector3(tr.eulerAngles.x, rand,tr.eulerAngles.z);
                    
                    generated.Add(go);
                }
            }
            
            // The list is registered even when it is empty, which still blocks a repeat call for
            // this id.
            _trashes.Add(model.id, generated);
        }

        /// <summary>
        /// Destroys everything recorded for the id and forgets the id so CreateTrash can run again
        /// for it. Trash prefabs are disposed only when the id was found.
        /// </summary>
        public void DestroyTrash(string id)
        {
            List<GameObject> generated;
            if (!_trashes.TryGetValue(id, out generated))
                return;
            
            foreach (var gameObject in generated)
            {
                Object.Destroy(gameObject);
            }
            
            _trashes.Remove(id);
            _trashPrefabs.DisposeAll();
        }

        public void CreateAnimals(Vector3 spawnCentr)
        {
            // Reseeds Unity's global generator from a hash of the current time, which affects
            // every later UnityEngine.Random draw. The integer Range excludes its max, so one or
            // two crabs are spawned.
            UnityEngine.Random.InitState(DateTime.Now.GetHashCode());
 
            // Spawn NPCs
            int crabsCount = UnityEngine.Random.Range(1,3);
            for (int i = 0; i < crabsCount; i++)
            {
                Vector3 randCircle = PointOnLayer.RandomInCircle("Island", spawnCentr, 20f,0);
                _enemySpawing.CreateCrab(randCircle);
            }
        }

        /// <summary>
        /// Runs once per island id. The count drawn from Range(0, maxPlaces) lies between 0 and
        /// maxPlaces minus 1; for example, maxPlaces 5 can yield 3 resources on three distinct
        /// slots.
        /// </summary>
        public void CreateResources(IslandModel island, EnvironmentModel places)
        {
            if (places == null)
                return;
            if (_resources == null)
                _resources = new Dictionary<string, List<PickableComponent>>();
            if (_resources.TryGetValue(island.id, out var generated))
                return;
            generated = new List<PickableComponent>();
            var items = _dropPrefabs.GetResources();
            var maxPlaces = places.GetMaxResourcesPlaces();
            
            int count = UnityEngine.Random.Range(0, maxPlaces);

            // Returning here adds no dictionary entry, so a later call for an island with no
            // resource places tries again.
            if (maxPlaces == 0)
                return;

            if (maxPlaces < count)
            {
                Debug.LogErrorFormat("[SpawingObjectsManagerForIsland] Max resource places = {2} in island = {0}, but in archipelago {1}" ,island.IslandType.ToString(), island.Index.Archipelago, maxPlaces);
                count = maxPlaces;
            }
            Debug.LogFormat("[SpawingObjectsManagerForIsland] dropped {0} resources in island {1}", count, island.Index.GetUid());
            
            List<Transform> used = new List<Transform>();

            for (int i = 0; i < count; i++)
            {
                Transform place;

                // When count equals maxPlaces every slot is used, so they are taken in order.
                // Otherwise distinct slots are drawn at random, redrawing while the chosen
                // transform is already in used.
                if (count == maxPlaces)
                {
                    place = places.GetPlaceForResources(i);
                }
                else
                {
                    int index;
                    do
                    {
                        index = UnityEngine.Random.Range(0, maxPlaces);
                        place = places.GetPlaceForResources(index);

                    } while (used.Find((p) => p == place) != null);
                    
                    used.Add(place);
                }
                
                // A slot whose downward ray hits the ResOnIsland layer within 50 units is skipped,
                // so fewer than count resources may be created.
                if (Physics.Raycast(place.position, Vector3.down, out var hit, 50, LayerMask.GetMask("ResOnIsland")))
                {
                    continue;
                }

                // The resource is parented to the slot, moved to the Island hit point and given a
                // marker without an arrow.
                if (Physics.Raycast(place.position, Vector3.down, out hit, 50, LayerMask.GetMask("Island")))
                {
                    var pickable = GetRandomResourceByWeight(items); 
                    var resource = Object.Instantiate(pickable, place, false);
                    resource.transform.position = hit.point;
                    resource.name = resource.name + "OnIsland";
                    generated.Add(resource);
                    
                    CreateResourceMarker(resource, false);
                }
            }
            
            _resources.Add(island.id, generated);
        }

        /// <summary>
        /// Roulette selection by weight. The ChanceToSpawn values are summed into min, which ends
        /// up as the total, r is drawn in [0, total], and the item whose cumulative interval
        /// contains r is returned. For example, with chances 1 and 3 the total is 4; r = 2.5 misses
        /// [0,1) and falls in [1,4), so the second item wins.
        /// </summary>
        private PickableComponent GetRandomResourceByWeight(PickableComponent[] items)
        {
            float min = 0;
            foreach (var item in items)
            {
                min += _itemGenerator.GetPickableRandom(item.Uid).ChanceToSpawn;
            }

            var r = UnityEngine.Random.Range(0, min);
            float startI = 0;
            foreach (var drop in items)
            {
                if (r >= startI && r < startI + _itemGenerator.GetPickableRandom(drop.Uid).ChanceToSpawn)
                    return drop;
                startI += _itemGenerator.GetPickableRandom(drop.Uid).ChanceToSpawn;
            }
            // Unity's float Range can return its max, and r equal to the total matches no
            // half-open interval, so the first item is the fallback.
            return items[0];
        }

        private void CreateResourceMarker(PickableComponent obj, bool withArrow)
        {
            // The marker is named from the component's instance ID and shown 0.5 above the
            // resource. It is not clickable, but its click action would fire DoPickup.
            var m = new Marker(
                obj.GetInstanceID().ToString(),
                "icon_box",
                obj.transform.position + Vector3.up * 0.5f,
                7f,
                Color.white,
                Color.white,
                false,
                true,
                clickable: false,
                onClick: () => _doPickup.Fire(obj),
                requiredDistance: false
            );

            m.WithArrow = withArrow;
            m.ArrowSize = 1f;

            _listenMarker.Fire(m);

            // The map is keyed by the GameObject instance ID. Dictionary.Add throws if the same
            // object is registered twice.
            _markerForResources.Add(obj.gameObject.gameObject.GetInstanceID(), m);
        }

        /// <summary>
        /// Withdraws the markers and destroys every recorded resource still alive; Unity objects
        /// already destroyed compare equal to null and are skipped. Entries in _markerForResources
        /// are left in place.
        /// </summary>
        public void DestroyResourcesOnIsland(string islandId)
        {
            if (_resources == null)
                return;
            if (!_resources.TryGetValue(islandId, out var generated))
                return;

            foreach (var resource in generated)
            {
                if (resource != null)
                {
                    if (_markerForResources.ContainsKey(resource.gameObject.GetInstanceID()))
                        _unlistenMarker.Fire(_markerForResources[resource.gameObject.GetInstanceID()]);
                    
                    Object.Destroy(resource.gameObject);
                }
            }
            
            _resources.Remove(islandId);
        }

        public void Dispose()
        {
           _dropPrefabs.DisposeAll();
        }

        /// <summary>
        /// Handles GetPickable with a GameObject instance ID. It searches every island's list, and
        /// the first match has its marker withdrawn, is destroyed, counted in statistics and
        /// removed from its list. An unknown id does nothing.
        /// </summary>
        private void GetResource(int uid)
        {
            if (_resources == null)
                return;
            
            var items = _resources.Values;
            foreach (var item in items)
            {
                var obj = item.Find(x => x.gameObject != null && x.gameObject.GetInstanceID() == uid);
                if (obj == null)
                    continue;

                if (_markerForResources.ContainsKey(obj.gameObject.gameObject.GetInstanceID()))
                    _unlistenMarker.Fire(_markerForResources[obj.gameObject.gameObject.GetInstanceID()]);
                
                Object.Destroy(obj.gameObject);
                _statisticsInc.Fire("island.collect.resource");

                item.Remove(obj);
                return;
            }
        }

        private void CreateDropContainers()
        {
            // Resets per-pass state, then collects the pre-placed containers before instantiating
            // the model's containers.
            _seeObjects = 0;
            LogsLoad();
            _usedPlaces.Clear();

            _objects = new List<DropContainerComponent>();
            
            FindAndAddDropContainersFromIsland();

            if (_model == null)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] Null model");
                // A null model deletes the whole saved islands entry under
                // IslandsGenerator.SaveKey.
                _dataService.Delete(IslandsGenerator.SaveKey);
                return;
            }

            if (_model.Containers == null)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] Null containers! Create new.");
                _model.Containers = _fabric.CreateContainersFromTable(_model);
            }
            
            foreach (var dropContainerModel in _model.Containers)
            {
                if (dropContainerModel.Container == null)
                {
                    Debug.LogError("[SpawingObjectsManagerForIsland] One of containers is null! ");
                    continue;
                }
                try
                {
                    if (dropContainerModel.Container != null)
                    {
                        var container = Object.Instantiate<DropContainerComponent>(dropContainerModel.Container, _environmentModel.transform, false);
                        int rand;
                        // A Place of -1 means no slot has been assigned yet. A free random drop
                        // slot is stored on the model, and the Save at the end persists it so
                        // later loads reuse the same spot.
                        if (dropContainerModel.Place == -1)
                        {
                            rand = GetRandomPlace(_environmentModel.GetMaxDropPlaces());
                            dropContainerModel.Place = rand;
                        }
                        else
                        {
                            rand = dropContainerModel.Place;
                        }
                        
                        var setTransform = _environmentModel.GetPlaceForDropContainer(rand);
                        // The container is snapped to the Island layer under the slot's x and z;
                        // if no point is found, it keeps the slot's position.
                        container.transform.position = PointOnLayer.Get(setTransform.position.x, setTransform.position.z, 100, "Island") ?? setTransform.position;
                        container.transform.eulerAngles = setTransform.eulerAngles;
                        //рандомим и создаём приз
                        var prizeUid = _islandRequired.GetRequirements(_model.Index).Prize;
                        var chanceProduct = 
                            _islandRequired.GetRequirements(_model.Index).ProbalityPrize;
                        
                        
                        _dropContainerManager.CreateContainer(container,prizeUid, chanceProduct);
                        _objects.Add(container);
                    }
                }
                catch (InvalidCastException e)
                {
                    Debug.LogError($"Ошибка при создании контейнеров! {e.Message}");
                }
            }
            
            //Нязяго искать контейнеры, они заспавнятся при старте первого квеста или при инкременте статистики
            if (!TutorDone())
            {
                Debug.Log("Containers=" + _model.Containers.Count);
                // The statistic is fired 3 minus the container count times. For example, 1
                // container gives 2 increments, and 3 or more give none.
                for (int i = 0; i < 3-_model.Containers.Count; i++)
                {
                    _statisticsInc.Fire("island.dropcontainers.get");
                }
            }

            if (!_objects.IsEmpty())
            {
                // Markers are created with false here; OnQuestStart recreates them with true for
                // the box-finding quest.
                _markerInstaller.CreateMarkers(_objects, false);
                Save();
            }
        }

        /// <summary>
        /// Pre-placed containers join _objects before the instantiated ones and get prizes from the
        /// same requirements. They are not in _model.Containers, which GetSeeObjects relies on.
        /// </summary>
        private void FindAndAddDropContainersFromIsland()
        {
            var drops = _environmentModel.GetMyDropContainers();
            if (drops == null)
                return;
            foreach (var drop in drops)
            {
                if(drop == null)
                    continue;
                _objects.Add(drop);
                //рандомим и создаём приз
                var prizeUid = _islandRequired.GetRequirements(_model.Index).Prize;
                var chanceProduct = 
                    _islandRequired.GetRequirements(_model.Index).ProbalityPrize;
                
                _dropContainerManager.CreateContainer(drop,prizeUid, chanceProduct);
            }
        }

        private void OnQuestStart(string quest)
        {
            _lastStartQuest = quest;
            // For this quest, markers for all current containers are recreated with the true flag.
            if (quest == "Tutorial37_FindBoxes")
            {
                _markerInstaller.CreateMarkers(_objects, true);
            }
        }

        public int GetGeneratedCountContainers()
        {
            return _objects == null ? 0 : _objects.Count;
        }

        public int GetSeeObjects()
        {
            // Live containers minus model containers, which is the pre-placed count while nothing
            // has been removed. For example, 2 pre-placed and 3 model containers give 5 − 3 = 2.
            // This needs _model to be non-null whenever _objects is.
            return _objects == null ? 0 : _objects.Count - _model.Containers.Count;
        }

        private void OnRemoveContainer(DropContainerComponent drop)
        {
            // Unity's overloaded bool conversion treats a destroyed component as missing.
            if (!drop)
            {
                Debug.LogError("[SpawingObjectsManagerForIsland] can't remove containet couse drop == null");
                return;
            }

            // The marker index doubles as the index into _model.Containers; an index outside that
            // list is ignored.
            var markerIndex = _markerInstaller.GetMarkerIndex(drop);
            
            if(markerIndex < 0 || markerIndex >= _model.Containers.Count)
                return;

            //сохраняем маркер который нужно удалить и удаляем его после всех колбеков, т.к. инвентарь поздно удаляется (дефолтно в юнитевском плеерлупе удаление компонентов идёт после ВСЕХ обновлений в кадре)
            _forRemove = markerIndex;
        }

        /// <summary>
        /// Triggered by the RemoveDropContainer signal. It reports the collected container's uid
        /// and the island description to analytics, removes the entry, saves and clears the pending
        /// index.
        /// </summary>
        private void RemoveMarkedContainer()
        {
            if(_model == null || _model.Containers == null || _forRemove >= _model.Containers.Count || _forRemove == -1)
                return;
            
            _analytics.Event("travel.collect", new Dictionary<string, object>
            {
                {"location", _model.GetDescription()},
                {"item", _model.Containers[_forRemove].Container.Uid}
            });

            _model.Containers.RemoveAt(_forRemove);
            
            Save();
            _forRemove = -1;
        }

        /// <summary>
        /// Matches the dead enemy through the UniqueUid set at spawn, removes the first match from
        /// the model and saves. An enemy with no match is ignored.
        /// </summary>
        private void OnEnemyDestroy(IEnemyManager enemyManager)
        {
            if (_model.Enemies == null || _model.Enemies.IsEmpty())
                return;
            
            var model = _model.Enemies.FindIndex(x => x.UniqueUid == enemyManager.GetUid);
            if (model == -1)
                return;
            
            _model.Enemies.RemoveAt(model);
            Save();
        }

        private void Save()
        {
            _islandsGenerator.Save();
        }

        public IslandModel GetModel()
        {
            return _model;
        }

        private void LogsLoad()
        {
        }
    }
}
