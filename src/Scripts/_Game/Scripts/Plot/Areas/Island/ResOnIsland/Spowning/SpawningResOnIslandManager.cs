/*
 * Spawns gatherable resource objects on an island and runs their harvesting, depletion and timed
 * respawn. Create loads the per-island saved state and puts each configured resource on a saved or
 * random free spawn point. It then registers a marker whose press brings the player close by
 * auto-move, then either counts a hit or presses the activity button. Pickaxe hits arrive through
 * PressOnObject and count hits directly. CreateResFromObjectsOnScene adopts resource objects
 * already in the scene near the island and tracks them in a second set of parallel arrays; it
 * reads state that only Create loads, so Create has to run first. Destroy unregisters every marker
 * and releases the spawned prefabs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Containers.Models;
using DropContainers.Resource;
using Markers.Models;
using Markers.Signals;
using Observer;
using Observer.Interfaces;
using Other.ScriptableObject;
using Survival.Activities;
using Survival.Controllers;
using Survival.Islands.Data;
using Survival.Islands.IslandDrop;
using Survival.Islands.ResOnIsland.Model;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

namespace Survival.Islands.ResOnIsland
{
    public class SpawningResOnIslandManager
    {
        /// <summary>
        /// Prefix of both persistence keys; the island uid is appended, plus ".2" for the record of
        /// scene resources.
        /// </summary>
        private const string SAVE_KEY = "saved.resonisland.with.time";
        /// <summary>
        /// Player distance within which an ordinary resource is worked on directly; a press from
        /// farther away starts auto-move first.
        /// </summary>
        private const float AUTO_MOVE_DISTANCE = 1.7f;

        /// <summary>
        /// Signal carrying the object a pickaxe hit; Create subscribes PressOnObject to it once,
        /// guarded by _isListen.
        /// </summary>
        public class PickaxeHit : Signal<GameObject, PickaxeHit>
        {
        }

        /// <summary>
        /// Serialized per-island record of three parallel arrays, 50 slots each, indexed by
        /// resource slot.
        /// </summary>
        [Serializable]
        private class SavedResources
        {
            /// <summary>
            /// Rewards already taken from each slot; reaching the definition's SummaryResForTake
            /// means the slot is depleted.
            /// </summary>
            public int[] Used;
            /// <summary>
            /// Spawn point chosen for each slot, so a reload puts every resource back on the same
            /// point.
            /// </summary>
            public int[] Places;
            /// <summary>
            /// World time when the slot was depleted; 0 means not depleted, which makes HoursPassed
            /// return -1.
            /// </summary>
            public float[] DestroyTime;

            public SavedResources()
            {
                Used = new int[50];
                Places = new int[50];
                DestroyTime = new float[50];
                // -1 marks a slot with no chosen place yet, which makes Create draw a random one.
                for (int i = 0; i < Places.Length; i++) Places[i] = -1;
            }
        }

        private readonly ResOnIslandData _data;
        private readonly ResOnIslandPrefabs _prefabs;
        private readonly ListenMarker _listenMarker;
        private readonly UnlistenMarker _unlistenMarker;
        private readonly EventMessage _eventMessage;
        private readonly AddItem _addItem;
        private readonly IDataService _dataService;
        private readonly Items _items;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private readonly PickaxeHit _pickaxeHit;
        private readonly AddItemGroup _addItemGroup;
        private readonly Movement _movement;
        private readonly AutoMove _autoMove;
        private readonly ActivityController _activityController;
        private readonly IslandDropData _islandDropData;
        private readonly WorldTime _worldTime;
        private readonly StackContainer _stackContainer;
        /// <summary>
        /// Makes repeated Create calls subscribe only once; Unlisten clears it so the next Create
        /// subscribes again.
        /// </summary>
        private bool _isListen;

        /// <summary>
        /// Definitions of spawned resources; a list position is also the index into _markers,
        /// _clicks, _resObjectsOnIsland and the saved arrays.
        /// </summary>
        private List<Res> _resources;
        private List<GameObject> _resObjectsOnIsland;
        private Marker[] _markers;
        /// <summary>
        /// Hits counted toward HitsForTake per slot; held only in memory and reset to 0 after each
        /// reward.
        /// </summary>
        private int[] _clicks;
        private string _islandIndex;
        private SavedResources _savedRes;
        private SavedResources _savedExistingRes;

        /// <summary>
        /// Scene-resource objects, markers, hit counts and remaining rewards share one index: the
        /// position in the filtered collider list.
        /// </summary>
        private List<GameObject> _resObjectsOnIslandExisting;
        private Marker[] _markersForExisting;
        private List<Res> _existingResources;
        private int[] _clicksForExisting;
        /// <summary>
        /// Rewards left before a scene resource is depleted; not saved, so each scene pass refills
        /// it to SummaryResForTake.
        /// </summary>
        private int[] _remainingResForExisting;
        /// <summary>
        /// Types worked on from the larger 3.5 distance instead of 1.7.
        /// </summary>
        private static readonly ResType[] BIG_RES = new[]
            {ResType.Bauxite, ResType.Copper, ResType.Iron, ResType.Plumbum, ResType.Oil, ResType.Sulfur, ResType.Water};
        public const float AUTO_MOVE_DISTANCE_FOR_BIG_RES = 3.5f;

        private bool _isAnimation = true;
        /// <summary>
        /// Per-type count of scene resources kept in the current pass, compared with the island's
        /// limits from IslandDropData.
        /// </summary>
        private List<IslandDropModel.EnvieronmentRes> _countCreatedRes;
        /// <summary>
        /// Current world time; its Value stamps depletion and is the reference for HoursPassed.
        /// </summary>
        private IObserverLite<float> _currentTime;

        public SpawningResOnIslandManager(ResOnIslandData data, ResOnIslandPrefabs prefabs, ListenMarker listenMarker, 
            UnlistenMarker unlistenMarker, EventMessage eventMessage, AddItem addItem, IDataService dataService, 
            LoadLevelManager.Signals.UnloadLevel unloadLevel, PickaxeHit pickaxeHit, Movement movement,
            StackContainer stackContainer, AutoMove autoMove, ActivityController activityController,
            IslandDropData islandDropData, ObserverManager observerManager, AddItemGroup addItemGroup, Items items,
            WorldTime worldTime)
        {
            _data = data;
            _prefabs = prefabs;
            _listenMarker = listenMarker;
            _unlistenMarker = unlistenMarker;
            _eventMessage = eventMessage;
            _addItem = addItem;
            _dataService = dataService;
            _unloadLevel = unloadLevel;
            _pickaxeHit = pickaxeHit;
            _movement = movement;
            _autoMove = autoMove;
            _activityController = activityController;
            _islandDropData = islandDropData;
            _worldTime = worldTime;
            _stackContainer = stackContainer;
            _items = items;
            _addItemGroup = addItemGroup;
            _currentTime = observerManager.GetObserver<float>("WorldTime");
        }

        public void Create(IslandModel island, EnvironmentModel places)
        {
            // UnloadLevel triggers Unlisten, which clears the flag, so after a level unload the
            // next Create subscribes again.
            if (!_isListen)
            {
                _pickaxeHit.Listen(PressOnObject);
                _unloadLevel.Listen(Unlisten);
                _isListen = true;
            }

            _resObjectsOnIsland = new List<GameObject>();
            // The uid keys the saved state, so it has to be set before LoadRes runs.
            _islandIndex = island.Index.GetUid();

            LoadRes();

            // With no spawn points nothing is placed, yet the saved state is already loaded for
            // the later scene pass.
            if (places == null || places.GetMaxResOnIslandPlaces() == 0) return;

            var maxPlaces = places.GetMaxResOnIslandPlaces();
            _resources = _data.GetResForIsland(_islandIndex);

            // Sized to every definition, even when the spawn count is capped below it.
            _markers = new Marker[_resources.Count];

            var cnt = _resources.Count;

            // More definitions than spawn points: an error is logged and only the first maxPlaces
            // slots spawn, e.g. 8 definitions and 5 points spawn slots 0 to 4.
            if (cnt > maxPlaces)
            {
                Debug.LogError("На острове " + _islandIndex + " не хватает мест для спауна ресурсов");
                cnt = maxPlaces;
            }

            _clicks = new int[cnt];

            var maxPlacesAddHalf = maxPlaces;
            var usedPlaces = new bool[maxPlacesAddHalf];

            var currentIndex = 0;
            var pureIndex = -1;
            // Each slot reuses its saved point or draws a random one; a drawn point already taken
            // is replaced by the lowest free one, e.g. with points 0 and 2 taken of 4, a draw of 2
            // becomes 1. If no point is free the duplicate stays.
            for (int i = 0; i < cnt; i++)
            {
                // A saved point is reused as is, without a check against usedPlaces.
                if (i < _savedRes.Places.Length && _savedRes.Places[i] != -1)
                {
                    pureIndex = _savedRes.Places[i];
                }
                else
                {
                    pureIndex = Random.Range(0, maxPlaces);

                    if (pureIndex < usedPlaces.Length)
                    {
                        if (usedPlaces[pureIndex])
                        {
                            for (int j = 0; j < usedPlaces.Length; j++)
                            {
                                if (!usedPlaces[j])
                                {
                                    pureIndex = j;
                                    break;
                                }
                            }
                        }
                    }

                    // Writing the choice back makes the same point come back after a reload.
                    if (i < _savedRes.Places.Length) _savedRes.Places[i] = pureIndex;
                }

                if (i >= _resources.Count) continue;
                var obj = CreateResOnPlace(places.GetPlaceForResOnIsland(pureIndex), _resources[i]);
                // A type without a prefab ends the whole method here, before SaveRes, so later
                // slots are not spawned.
                if (obj == null) return;
                _resObjectsOnIsland.Add(obj);

                // Runs before the marker decision, so a depleted slot whose respawn time has
                // passed is reset and gets a marker again below.
                RespawnObject(i);

                // Only slots with rewards left get a marker; depleted ones get ResChangerView.Act,
                // the same call DisableObject makes at depletion.
                if (i < _savedRes.Used.Length && i < _resources.Count && _savedRes.Used[i] < _resources[i].SummaryResForTake)
                {
                    CreateResMarker(obj, i);
                }
                else
                {
                    var changer = obj.GetComponent<ResChangerView>();
                    if (changer != null)
                        changer.Act();
                }

                // A saved point at or past maxPlaces is not recorded as taken.
                if (pureIndex < usedPlaces.Length) usedPlaces[pureIndex] = true;
            }

            // Persists any newly drawn points and respawn resets.
            SaveRes();
        }

        /// <summary>
        /// Instantiates the type's prefab under the spawn point with a random uniform scale in 0.85
        /// to 1.15 and a random yaw. Returns null when the type has no prefab.
        /// </summary>
        private GameObject CreateResOnPlace(Transform place, Res res)
        {
            var asset = _prefabs.GetPrefab(res.Type);
            if (asset == null) return null;
            var obj = UnityEngine.Object.Instantiate(asset, place, false);
            var scale = Random.Range(0.85f, 1.15f);
            obj.transform.localScale = new Vector3(scale, scale, scale);
            var rotation = Random.Range(0, 360);
            obj.transform.eulerAngles = new Vector3(obj.transform.eulerAngles.x, rotation, obj.transform.eulerAngles.z);
            // Casts down up to 50 units against the Island layer; on a hit the object is sunk 0.35
            // below the surface point, otherwise it keeps the spawn point's position.
            if (Physics.Raycast(obj.transform.position, Vector3.down * 50, out var hit, 50,
                LayerMask.GetMask("Island")))
            {
                obj.transform.position = hit.point + Vector3.down * 0.35f;
            }

            // Tags the object with its tool name and type for later lookups by component.
            var marker = obj.AddComponent<ResOnIslandComponentMarker>();
            marker.Tool = res.Tools;
            marker.Type = res.Type;
            return obj;
        }

        /// <summary>
        /// GetComponentsInChildren without the inactive flag returns tags on active children only.
        /// </summary>
        private ResOnIslandComponentMarker[] GetResComponents(Transform parent)
        {
            return parent.GetComponentsInChildren<ResOnIslandComponentMarker>();
        }

        /// <summary>
        /// Adopts objects within 70 units of islandCenter on the ResOnIslandExisting layer,
        /// matching them to the "Environment" definitions. Those overlapping spawned resources or
        /// past the per-type limit are destroyed. A saved depletion time decides whether each
        /// remaining object is back yet.
        /// </summary>
        public void CreateResFromObjectsOnScene(string islandIndex, Vector3 islandCenter)
        {
            _existingResources = _data.GetResForIsland("Environment");
            var existingResources =
                Physics.OverlapSphere(islandCenter, 70,
                    LayerMask.GetMask("ResOnIslandExisting")).ToList();
            // Sized before overlap filtering, so these arrays can be longer than the filtered
            // list.
            _markersForExisting = new Marker[existingResources.Count];
            _clicksForExisting = new int[existingResources.Count];
            _remainingResForExisting = new int[existingResources.Count];

            _resObjectsOnIslandExisting = new List<GameObject>();
            existingResources = DeleteOverlayWithRes(existingResources);

            _countCreatedRes = new List<IslandDropModel.EnvieronmentRes>();

            for (var i = 0; i < existingResources.Count; i++)
            {
                // The null placeholder keeps list index i aligned with the arrays even when this
                // object is skipped.
                _resObjectsOnIslandExisting.Add(null);
                var objType = existingResources[i].GetComponent<ResOnIslandComponentMarker>();
                if (objType == null)
                {
                    Debug.LogError("Срочно добавьте ResOnIslandComponentMarker на " + existingResources[i].name);
                    continue;
                }

                var res = _existingResources.Find(x => x.Type == objType.Type);
                if (res == null)
                {
                    Debug.LogError("Срочно добавьте " + objType.Type +
                                   " в таблицу ResOnIsland в поле Environment");
                    continue;
                }

                // Objects past the island's per-type limit are destroyed, e.g. with a limit of 2
                // for Iron the first two Iron objects are kept and the third is destroyed.
                if (ResIsExcess(islandIndex, objType.Type))
                {
                    UnityEngine.Object.Destroy(existingResources[i].gameObject);
                    continue;
                }

                // ResIsExcess already registered this type, so Find succeeds. The count rises
                // before the respawn check, so an object still waiting to respawn also counts
                // toward the limit.
                var countRes = _countCreatedRes.Find(x => x.ResType == objType.Type);
                countRes.ResAmount++;

                _resObjectsOnIslandExisting[i] = existingResources[i].gameObject;
                // A nonzero saved time means this position was depleted; if its respawn time has
                // not passed, the object is destroyed for this session.
                if (i < _savedExistingRes.DestroyTime.Length && _savedExistingRes.DestroyTime[i] != 0)
                {
                    if (!RespawnExistingObject(i))
                    {
                        UnityEngine.Object.Destroy(existingResources[i].gameObject);
                        _resObjectsOnIslandExisting[i] = null;
                        continue;
                    }
                }

                // The tool from the Environment definition replaces the one on the scene object's
                // tag.
                objType.Tool = res.Tools;

                // Moves the object to the ResOnIsland layer, the layer CheckOverlayWithRes tests
                // against.
                existingResources[i].gameObject.layer = LayerMask.NameToLayer("ResOnIsland");

                _remainingResForExisting[i] = res.SummaryResForTake;
                CreateResExistingMarker(existingResources[i].gameObject, i, objType.Type);
            }
        }

        /// <summary>
        /// True once the count kept for this type reaches the island's maximum; the lookup also
        /// registers a zero entry for a type seen for the first time.
        /// </summary>
        private bool ResIsExcess(string islandIndex, ResType type)
        {
            var currentCntCreatedRes = GetCurrentAmountCreatedRes(type);
            var maxResByType = _islandDropData.GetMaxResByType(islandIndex, type);
            return currentCntCreatedRes >= maxResByType;
        }

        private int GetCurrentAmountCreatedRes(ResType type)
        {
            var existRes = _countCreatedRes.Find(x => x.ResType == type);
            if (existRes == null)
            {
                _countCreatedRes.Add(new IslandDropModel.EnvieronmentRes(type));
                return 0;
            }

            return existRes.ResAmount;
        }

        /// <summary>
        /// Keeps only colliders whose objects have no ResOnIsland-layer collider within 1.8 units;
        /// CheckOverlayWithRes destroys the others as a side effect.
        /// </summary>
        private List<Collider> DeleteOverlayWithRes(List<Collider> objs)
        {
            var newObjs = new List<Collider>();

            for (var i = 0; i < objs.Count; i++)
            {
                if (!CheckOverlayWithRes(objs[i].gameObject))
                    newObjs.Add(objs[i]);
            }

            return newObjs;
        }

        private bool CheckOverlayWithRes(GameObject existingObj)
        {
            var overlapedObjs = Physics.OverlapSphere(existingObj.transform.position, 1.8f,
                LayerMask.GetMask("ResOnIsland"));

            if (overlapedObjs.Length > 0)
            {
                UnityEngine.Object.Destroy(existingObj);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Registers a marker 1.25 above the object, keyed by its instance id; pressing it calls
        /// PressOnExistingMarker with the captured index and type.
        /// </summary>
        private void CreateResExistingMarker(GameObject obj, int index, ResType type)
        {
            var marker = new Marker(obj.GetInstanceID().ToString(), "icon_box",
                obj.transform.position + Vector3.up * 1.25f,
                7, Color.white, Color.white, false, true, false,
                () => { PressOnExistingMarker(index, type); }, false);

            _listenMarker.Fire(marker);
            _markersForExisting[index] = marker;
        }

        /// <summary>
        /// True when the resource needs no tool or the stack container holds one; otherwise it
        /// fires an alert carrying the tool name and returns false.
        /// </summary>
        private bool IsExistingTool(ResType type, bool fromExisting)
        {
            var thingUse = GetThingUse(type, fromExisting);
            if (thingUse == ThingUse.None || _stackContainer.ContainsThingUse(thingUse))
                return true;

            _eventMessage.Fire(thingUse.ToString(), EventMessageType.Alert);
            return false;
        }

        /// <summary>
        /// Parses the definition's Tools string into ThingUse; an unknown type or a string that
        /// fails to parse gives None, which means no tool is needed.
        /// </summary>
        private ThingUse GetThingUse(ResType type, bool fromExisting)
        {
            var res = !fromExisting
                ? _resources.Find(x => x.Type == type)
                : _existingResources.Find(x => x.Type == type);
            if (res == null)
                return ThingUse.None;
            try
            {
                return (ThingUse) Enum.Parse(typeof(ThingUse), res.Tools);
            }
            catch
            {
                return ThingUse.None;
            }
        }


        /// <summary>
        /// Press handler for scene-resource markers. An index past the object list only unregisters
        /// the marker at that index. That can happen because the marker array was sized before
        /// filtering.
        /// </summary>
        private void PressOnExistingMarker(int index, ResType type)
        {
            if (index < 0 || index >= _resObjectsOnIslandExisting.Count)
            {
                if (index < 0 || index >= _markersForExisting.Length) return;
                var unexistingMarker = _markersForExisting[index];
                _unlistenMarker.Fire(unexistingMarker);
                return;
            }

            var obj = _resObjectsOnIslandExisting[index];
            if (obj == null) return;
            if (!IsExistingTool(type, true)) return;

            var distanceToObj = (obj.transform.position -
                                 _movement.transform.position).magnitude;

            var distanceForAutoMove = GetDistanceForAutoMove(type);

            // Without a tool the hit is counted here through OpenExistingMarker; with a tool,
            // arrival presses activity button 0 instead.
            var thingUse = GetThingUse(type, true);
            if (thingUse == ThingUse.None)
            {
                if (distanceToObj > distanceForAutoMove)
                {
                    // Too far: auto-move walks the player over and the callback continues once the
                    // move ends.
                    _autoMove.Fire(obj.transform, distanceForAutoMove, AUTO_MOVE_DISTANCE_FOR_BIG_RES,
                        () => { OpenExistingMarker(index, type); });
                }
                else
                {
                    OpenExistingMarker(index, type);
                }
            }
            else
            {
                if (distanceToObj > distanceForAutoMove)
                {
                    _autoMove.Fire(obj.transform, distanceForAutoMove, AUTO_MOVE_DISTANCE_FOR_BIG_RES,
                        OnEndMove);
                }
                else
                {
                    OnEndMove();
                }
            }
        }

        private void OnEndMove()
        {
            _activityController.PressButton(0);
        }

        /// <summary>
        /// Counts one hit. Every HitsForTake hits give one random reward through AddItem. When
        /// SummaryResForTake rewards are taken, the depletion time is saved and the marker removed.
        /// E.g. HitsForTake 3 and SummaryResForTake 2 give rewards on hits 3 and 6 and deplete on
        /// hit 6.
        /// </summary>
        private void OpenExistingMarker(int index, ResType type)
        {
            // A null marker means the resource is depleted, so later hits are ignored.
            if (_markersForExisting[index] == null) return;

            Debug.Log("Click on" + index);
            var res = _existingResources.Find(x => x.Type == type);
            _clicksForExisting[index] = _clicksForExisting[index] + 1;
            if (_clicksForExisting[index] >= res.HitsForTake)
            {
                _clicksForExisting[index] = 0;
                var p = res.GetRandomRes();
                _addItem.Fire(p.Item, p.Quantity);

                _remainingResForExisting[index]--;
                if (_remainingResForExisting[index] <= 0)
                {
                    // The depletion time is stored only for positions inside the 50-slot record.
                    if (index < _savedExistingRes.DestroyTime.Length)
                        _savedExistingRes.DestroyTime[index] = _currentTime.Value;
                    SaveRes();
                    var marker = _markersForExisting[index];
                    _unlistenMarker.Fire(marker);
                    var changer = _resObjectsOnIslandExisting[index].GetComponent<ResChangerView>();
                    if (changer != null)
                        changer.Act();
                    var anim = _resObjectsOnIslandExisting[index].GetComponent<ResAnimator>();
                    if (anim != null)
                        anim.Show();
                    _markersForExisting[index] = null;
                }
            }
        }

        private float GetDistanceForAutoMove(ResType type)
        {
            return BIG_RES.Contains(type) ? AUTO_MOVE_DISTANCE_FOR_BIG_RES : AUTO_MOVE_DISTANCE;
        }

        private void CreateResMarker(GameObject obj, int index)
        {
            _markers[index] = new Marker(obj.GetInstanceID().ToString(), "icon_box",
                obj.transform.position + Vector3.up * 1.25f,
                7, Color.white, Color.white, false, true, false,
                () => { PressOnMarker(index); }, false);

            _listenMarker.Fire(_markers[index]);
        }

        /// <summary>
        /// Unregisters the markers of both sets, destroys the spawned objects and releases their
        /// prefabs, then drops the signal subscriptions.
        /// </summary>
        public void Destroy()
        {
            if (_markers != null)
            {
                for (var i = 0; i < _markers.Length; i++)
                {
                    if (_markers[i] != null)
                        _unlistenMarker.Fire(_markers[i]);
                }
            }

            if (_resObjectsOnIsland != null)
            {
                foreach (var res in _resObjectsOnIsland)
                {
                    if (!res) continue;
                    var name = res.name;
                    // Unity names instances "<prefab>(Clone)", so the text before '(' is the
                    // prefab name passed to Dispose.
                    name = name.Split('(')[0];
                    UnityEngine.Object.Destroy(res);
                    _prefabs.Dispose(name);
                }
            }

            if (_markersForExisting != null)
            {
                for (var i = 0; i < _markersForExisting.Length; i++)
                {
                    if (_markersForExisting[i] != null)
                        _unlistenMarker.Fire(_markersForExisting[i]);
                }
            }

            Unlisten();
        }

        /// <summary>
        /// Also runs on UnloadLevel; it removes only the subscriptions, not objects or markers.
        /// </summary>
        private void Unlisten()
        {
            if (!_isListen) return;
            _pickaxeHit.Unlisten(PressOnObject);
            _unloadLevel.Unlisten(Unlisten);
            _isListen = false;
        }

        /// <summary>
        /// Press handler for spawned-resource markers. It follows the same tool and distance logic
        /// as PressOnExistingMarker, but uses 1.4 as the third auto-move argument and OpenMarker
        /// for hand gathering.
        /// </summary>
        private void PressOnMarker(int index)
        {
            var obj = _resObjectsOnIsland[index];
            if (obj == null) return;
            if (!IsExistingTool(_resources[index].Type, false)) return;

            var distanceToObj = (obj.transform.position -
                                 _movement.transform.position).magnitude;
            var distanceForAutoMove = GetDistanceForAutoMove(_resources[index].Type);

            var thingUse = GetThingUse(_resources[index].Type, false);
            if (thingUse == ThingUse.None)
            {
                if (distanceToObj > distanceForAutoMove)
                {
                    _autoMove.Fire(obj.transform, distanceForAutoMove, 1.4f, () => { OpenMarker(index); });
                }
                else
                {
                    OpenMarker(index);
                }
            }
            else
            {
                if (distanceToObj > distanceForAutoMove)
                {
                    _autoMove.Fire(obj.transform, distanceForAutoMove, 1.4f, OnEndMove);
                }
                else
                {
                    OnEndMove();
                }
            }
        }

        /// <summary>
        /// Counts a hit and asks for a reward once HitsForTake is reached. The Used increment
        /// happens in the AddItemGroup callback, not here. SaveRes stores only Used and
        /// DestroyTime, not the hit count.
        /// </summary>
        private void OpenMarker(int index)
        {
            if (_markers[index] == null) return;

            Debug.Log("Click on" + index);
            _clicks[index] = _clicks[index] + 1;
            if (_clicks[index] >= _resources[index].HitsForTake)
            {
                AddRes(index);
            }

            SaveRes();
        }

        /// <summary>
        /// Pickaxe hits skip the tool and distance checks. The object is looked up first among
        /// spawned resources, then among scene resources, matching by instance id.
        /// </summary>
        public void PressOnObject(GameObject obj)
        {
            _isAnimation = false;

            var index = _resObjectsOnIsland.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());

            if (index != -1)
            {
                OpenMarker(index);
                return;
            }

            index = _resObjectsOnIslandExisting.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
            if (index != -1)
            {
                var targetType = _resObjectsOnIslandExisting[index]
                    .GetComponent<ResOnIslandComponentMarker>();

                OpenExistingMarker(index, targetType.Type);
            }
        }

        /// <summary>
        /// Same instance-id lookup as PressOnObject, but routed through PressOnMarker with its tool
        /// and distance checks.
        /// </summary>
        private void FindMarker(GameObject obj)
        {
            if (_resObjectsOnIsland == null) return;
            var index = _resObjectsOnIsland.FindIndex(x => x != null && x.GetInstanceID() == obj.GetInstanceID());
            if (index != -1)
            {
                PressOnMarker(index);
            }
        }

        /// <summary>
        /// Unregisters the slot's marker, runs ResChangerView.Act on its object and nulls both
        /// entries, so later presses and hits on this slot are ignored.
        /// </summary>
        private void DisableObject(int index)
        {
            var marker = _markers[index];
            _unlistenMarker.Fire(marker);

            var obj = _resObjectsOnIsland[index];
            if (obj == null)
            {
                Debug.LogError(string.Format("[SpawningResOnIslandManager] _resObjectsOnIsland[{0}] = nulll", index));
                return;
            }

            var changer = obj.GetComponent<ResChangerView>();
            if (changer != null)
                changer.Act();

            _resObjectsOnIsland[index] = null;

            _markers[index] = null;
        }


        /// <summary>
        /// Offers the random reward as a one-cell group; both BufferedAction and OnSpaceEnough run
        /// OnSpaceEnough, so the slot is credited on either path.
        /// </summary>
        private void AddRes(int index)
        {
            var kit = _resources[index].GetRandomRes();
            var item = _items.Get(kit.Item);
            var cell = new Cell();
            cell.Put(item, kit.Quantity);

            _addItemGroup.Fire(new InventoryObserver.Data
            {
                Cells = new[] {cell},
                BufferedAction = () => { OnSpaceEnough(index); },
                OnSpaceEnough = () => { OnSpaceEnough(index); },
                Placement = "PickupResOnIsland"
            });
        }

        /// <summary>
        /// Credits one reward and resets the hit count. At SummaryResForTake the slot is disabled
        /// and stamped with the current time, e.g. SummaryResForTake 3 disables it on the third
        /// credit.
        /// </summary>
        private void OnSpaceEnough(int index)
        {
            _savedRes.Used[index]++;
            _clicks[index] = 0;
            if (_savedRes.Used[index] >= _resources[index].SummaryResForTake)
            {
                DisableObject(index);
                _savedRes.DestroyTime[index] = _currentTime.Value;
            }
        }

        /// <summary>
        /// Converts elapsed world time to in-game hours, rounded, e.g. SecondsInDay 600 and 150
        /// elapsed: 150 / 600 = 0.25, times 24 is 6. A start of 0 returns -1.
        /// </summary>
        private int HoursPassed(float startTime)
        {
            if (startTime == 0) return -1;
            var dt = _currentTime.Value - startTime;
            var hours = dt / _worldTime.SecondsInDay;
            hours *= 24;
            return Mathf.RoundToInt(hours);
        }

        /// <summary>
        /// Resets a depleted slot once RespawnHours have passed since its depletion time; for slots
        /// not depleted it returns at once.
        /// </summary>
        private void RespawnObject(int index)
        {
            if (_savedRes.Used[index] < _resources[index].SummaryResForTake)
                return;
            var hoursPassed = HoursPassed(_savedRes.DestroyTime[index]);
            if (hoursPassed < _resources[index].RespawnHours)
                return;

            _savedRes.Used[index] = 0;
            _savedRes.DestroyTime[index] = 0;
            SaveRes();
        }

        /// <summary>
        /// True when the respawn is due or no definition matches the type, and then the saved time
        /// is cleared; false while the respawn is still pending.
        /// </summary>
        private bool RespawnExistingObject(int index)
        {
            var hoursPassed = HoursPassed(_savedExistingRes.DestroyTime[index]);
            var type = _resObjectsOnIslandExisting[index].GetComponent<ResOnIslandComponentMarker>().Type;
            var res = _existingResources.Find(x => x.Type == type);
            if (res != null &&
                hoursPassed < res.RespawnHours)
                return false;
            _savedExistingRes.DestroyTime[index] = 0;
            SaveRes();
            return true;
        }

        /// <summary>
        /// Writes both records under the island key and its ".2" variant, then flushes the data
        /// service.
        /// </summary>
        private void SaveRes()
        {
            var saveName = SAVE_KEY + _islandIndex;
            _dataService.SetObject(saveName, _savedRes);
            saveName = SAVE_KEY + _islandIndex + ".2";
            _dataService.SetObject(saveName, _savedExistingRes);
            _dataService.Save();
        }

        /// <summary>
        /// Loads both records for the current island, or starts fresh ones with every place at -1
        /// when a key is absent.
        /// </summary>
        private void LoadRes()
        {
            var saveName = SAVE_KEY + _islandIndex;
            if (_dataService.Has(saveName))
                _savedRes = _dataService.GetObject<SavedResources>(saveName);
            else
                _savedRes = new SavedResources();

            saveName = SAVE_KEY + _islandIndex + ".2";
            if (_dataService.Has(saveName))
                _savedExistingRes = _dataService.GetObject<SavedResources>(saveName);
            else
                _savedExistingRes = new SavedResources();
        }
    }
}
