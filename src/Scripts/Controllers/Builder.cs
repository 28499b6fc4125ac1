/*
 * Keeps the live set of placed constructions in sync with the spatial Building model, the scene
 * objects and the saved data. Load reads the section list for the current mode, creates a view for
 * each known element through Create and Instantiate, then culls seasonal items; Save writes every
 * live section back and must come after Load. Removal cascades: RemoveObject takes a section out
 * of Building first, then RemoveChilds and HasSupport remove any neighbour left without support,
 * recursing through RemoveObject. Each instantiation also refreshes cached raft extents that the
 * distance getters return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Helpers;
using Construct.Intereface;
using Construct.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Installers;
using DropContainers;
using Location = Construct.Model.Location;
using Setting.ScriptableObject;
using Statistics.Signals;
using Survival.Components;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Models;
using Survival.Signals;

namespace Construct.Controllers
{
    public class Builder
    {
        /// <summary>
        /// Tag put on every construction view in CreateView.
        /// </summary>
        private const string _builTag = "Build";
        /// <summary>
        /// Raw layer index given to views that carry a UIStationComponent.
        /// </summary>
        private const int _layerStation = 19;
        /// <summary>
        /// Raw layer index given to views whose construction kind is HighStructure.
        /// </summary>
        private const int _layerHighStructure = 25;
        
        /// <summary>
        /// Live constructions keyed by ConstructionInstance.Uid; cleared by Load and Clear and
        /// changed by Instantiate, RemoveObject and ChangeView.
        /// </summary>
        private readonly Dictionary<string, ConstructionInstance> _instances =
            new Dictionary<string, ConstructionInstance>();

        private readonly Building _building;
        private readonly Constructions _constructions;
        private readonly DiContainer _diContainer;
        private readonly StationManager _stationManager;
        private readonly Coordinates _coordinates;
        private readonly WoodChop _woodChop;
        private readonly IDataService _dataService;
        private readonly GraphicsSetting _graphics;
        private readonly PlayerPositionManager _playerPositionManager;
        private readonly ConstructionCreate _constructionCreate;
        private readonly BuildingsChange _buildingsChange;
        private readonly DropContainerManager _dropContainerManager;
        private readonly ConstructionDestroy _constructionDestroy;
        private readonly StatisticsAdd _statisticsAdd;
        
        /// <summary>
        /// Parent of all construction views; a fresh one is made on each Load through CreateParent.
        /// </summary>
        private Transform _container;
        /// <summary>
        /// Set at the end of the first Load; Save does nothing while it is false.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Farthest construction distance from the world origin plus 6, refreshed on each
        /// Instantiate.
        /// </summary>
        private float _recommendedRadiusForShark;
        private float _raftSizeByCoordX;
        private float _raftSizeByCoordZ;

        private string _saveKey;
        private string _saveKeySandbox;
        /// <summary>
        /// Normal-mode save, read once by IsItemInNormalModeBuilded and then reused, so later
        /// writes to that key are not seen through it.
        /// </summary>
        private BuilderJson _tempBuilding;
        private bool _isListen;
        
        /// <summary>
        /// Static, so it is shared by every Builder; it is refilled only by a sandbox Load and
        /// otherwise keeps what it last held.
        /// </summary>
        private static List<string> _mainGameBuildings = new List<string>();
        
        public Builder(
            Building building, 
            IDataService dataService, 
            Constructions constructions,
            DiContainer diContainer, 
            StationManager stationManager, 
            Coordinates coordinates, 
            GraphicsSetting graphics,
            WoodChop woodChop,
            PlayerPositionManager playerPositionManager,
            ConstructionCreate constructionCreate,
            BuildingsChange buildingsChange,
            DropContainerManager dropContainerManager,
            StatisticsAdd statisticsAdd,
            ConstructionDestroy constructionDestroy)
        {
            _building = building;
            _dataService = dataService;
            _constructions = constructions;
            _diContainer = diContainer;
            _stationManager = stationManager;
            _coordinates = coordinates;
            _woodChop = woodChop;
            _graphics = graphics;
            _playerPositionManager = playerPositionManager;
            _constructionCreate = constructionCreate;
            _buildingsChange = buildingsChange;
            _dropContainerManager = dropContainerManager;
            _constructionDestroy = constructionDestroy;
            _statisticsAdd = statisticsAdd;

            // The normal-mode key comes from SettingsPrefs, while the sandbox key is a fixed
            // string.
            _saveKey = SettingsPrefs.GetKey("Builder");
            _saveKeySandbox = "save.sandbox.building";
            if (_isListen)
            {
                _constructionDestroy.Unlisten(RemoveObject);
            }
            // RemoveObject is registered with _constructionDestroy here, so those events remove
            // constructions by the same path as direct calls.
            _constructionDestroy.Listen(RemoveObject);
        }

        /// <summary>
        /// Player placement path: unlike the section overload below, it checks that the spot is
        /// free, records a statistic and saves.
        /// </summary>
        public ConstructionInstance Create(Construct.Model.Construction construction, Air placement, Vector3 position, Quaternion rotation)
        {
            if (construction == null) return null;

            // An occupied spot yields null, so callers must handle a null result as well as a null
            // construction.
            if (!_building.IsEmpty(position, placement)) return null;

            var grid = _coordinates.ToGrid(position);

            var section = new Section(grid, placement, construction.Uid, position, rotation);
            
            var instance = Create(section, construction);
            
            // Statistic key is built from the element, for example element WoodenWall gives
            // "build.item.WoodenWall" with value 1.
            _statisticsAdd.Fire($"build.item.{instance.Element}", 1d);
            
            // Saving does nothing until Load has run, because _loaded is still false.
            Save();

            return instance;
        }

        /// <summary>
        /// Shared by placement and Load; it skips the emptiness check, so Load can rebuild saved
        /// sections at the positions stored in the save.
        /// </summary>
        public ConstructionInstance Create(Section section, Construct.Model.Construction construction)
        {
			if (section == null) throw new NullReferenceException($"Can't add null section construction: {construction.Uid}");
            _constructionCreate.Fire(construction.Uid);

            // The loop runs until the section's Uid is not already a key in _instances, so the
            // dictionary Add in Instantiate does not meet a key it already holds.
            while (_instances.ContainsKey(section.Uid))
            {
                section.GenerateGuid();
            }
            // The section enters the Building model before its view exists.
            _building.Add(section);
            
            return Instantiate(section, construction);
        }

        /// <summary>
        /// Builds the view, then wires station, collector, Christmas tree and drop container parts,
        /// registers the instance and refreshes the cached extents.
        /// </summary>
        private ConstructionInstance Instantiate(Section section, Construct.Model.Construction construction)
        {
            var instance = CreateView(section, construction);
            
            var station = instance.GetComponent<UIStationComponent>();
            if (station != null)
            {
                instance.gameObject.layer = _layerStation;

                // Station Uids get the section Uid appended so copies of one station stay apart,
                // for example "X" and section "42" give "X.42"; the collector shares that Uid.
                var uid = station.Uid + "." + section.Uid;
                station.Uid = uid;
                _stationManager.InitializeStation(station);

                var collector = instance.GetComponent<CollectorController>();
                if (collector != null)
                {
                    collector.Uid = uid;
                }

                var christmasTree = instance.GetComponent<ChristmasTreeView>();
                if (christmasTree != null)
                {
                    var stationInstance = _stationManager.FindInstance(station.Uid);
                    // Each ingredient of the first recipe whose input cell holds at least the
                    // required amount shows decoration i, so cell i is matched to ingredient i by
                    // index.
                    for (var i = 0; i < stationInstance.Recipes[0].Consume.Length; i++)
                    {
                        if (stationInstance.StorageInput.Cells[i].Quantity >= stationInstance.Recipes[0].Consume[i].Amount)
                        {
                            christmasTree.Show(i);
                        }
                    }
                }
                
            }

            var dropContainer = instance.GetComponent<DropContainerComponent>();
            if (dropContainer != null)
            {
                // The true flag is passed on every construction path; what it controls lies inside
                // DropContainerManager.
                _dropContainerManager.CreateContainer(dropContainer, true);
            }

            _instances.Add(instance.Uid, instance);
            
            // Example: a farthest construction at distance 10 gives a radius of 16; the getter
            // below never returns less than 6.
            _recommendedRadiusForShark = MostDistantConstruction() + 6f;
            _raftSizeByCoordX = MostDistantCoord("x");
            _raftSizeByCoordZ = MostDistantCoord("z");
            
            return instance;
        }

        /// <summary>
        /// Creates only the scene object; station and container wiring live in Instantiate, which
        /// is why ChangeView, calling this alone, does not repeat them.
        /// </summary>
        private ConstructionInstance CreateView(Section section, Construct.Model.Construction construction)
        {
            // The prefab is picked by section level and turned only about the Y axis by the
            // section angle.
            var instantiate = UnityEngine.Object.Instantiate(
                construction.Prefab(section.Level),
                section.Position,
                Quaternion.Euler(0f, (float) section.Angle, 0f),
                _container
            );

            // Multiplies the prefab's own scale rather than replacing it.
            instantiate.transform.localScale *= construction.Scale;
            
            if (construction.Kind == Model.Construction.ConstructionKind.HighStructure)
            {
                instantiate.layer = _layerHighStructure;
            }
            
            var instance = instantiate.AddComponent<ConstructionInstance>().Set(section);
            
            // Injection comes after AddComponent, so the ConstructionInstance just added is
            // injected along with the prefab's components.
            _diContainer.InjectGameObject(instantiate);
            
            instance.tag = _builTag;

            return instance;
        }

        /// <summary>
        /// In sandbox mode this answers for the normal-mode save, not for what is built in the
        /// sandbox.
        /// </summary>
        public bool IsItemAlreadyBuilded(string element)
        {
            if (global::Save.SaveGameManager.SandboxEnabled)
            {
                return IsItemInNormalModeBuilded(element);
            }
            
            foreach (var pair in _instances)
            {
                var instance = pair.Value;
                if (instance.Element.Equals(element)) 
                    return true;
            }

            return false;
        }

        private bool IsItemInNormalModeBuilded(string element)
        {
            if (_tempBuilding == null)
            {
                // Loaded lazily and cached; a missing save leaves the cache null, so it is read
                // again on the next call.
                _tempBuilding = _dataService.GetObject<BuilderJson>(_saveKey);
            }

            if (_tempBuilding == null)
            {
                return false;
            }
            
            foreach (var section in _tempBuilding.Sections)
            {
                if (section.Element == element)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// One entry per instance, so an element built twice appears twice.
        /// </summary>
        public List<string> GetBuildedItems()
        {
            var buildedItems = new List<string>();
            foreach (var pair in _instances)
            {
                var instance = pair.Value;
                buildedItems.Add(instance.Element);
            }

            return buildedItems;
        }

        /// <summary>
        /// Scans every station's input cells for a thing whose Uid matches the element; stations
        /// without an instance or storage are skipped.
        /// </summary>
        public bool IsItemInChest(string element)
        {
            foreach (var pair in _instances)
            {
                var instance = pair.Value;
                var uiStationComponent = instance.gameObject.GetComponent<UIStationComponent>();
                if (uiStationComponent != null)
                {
                    var stationInstance = _stationManager.FindInstance(uiStationComponent.Uid);
                    if (stationInstance == null
                        || stationInstance.StorageInput == null
                        || stationInstance.StorageInput.Cells == null)
                    {
                        continue;
                    }
                    
                    for (var index = 0; index < stationInstance.StorageInput.Cells.Length; index++)
                    {
                        var cell = stationInstance.StorageInput.Cells[index];
                        if (cell.Thing != null)
                        {
                            if (cell.Thing.Uid.Uid == element)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Guarded by _loaded so that the partly filled or empty state that exists before Load is
        /// never written over the save.
        /// </summary>
        public void Save()
        {
            if (!_loaded) return;

            // Listeners get the built item list on every save, even when nothing has changed.
            _buildingsChange.Fire(GetBuildedItems());
            
            var builderJson = new BuilderJson();

            foreach (var pair in _instances)
            {
                builderJson.Sections.Add(pair.Value.Section);
            }

            // Sandbox and normal mode write to separate keys, matching the key Load reads.
            var key = global::Save.SaveGameManager.SandboxEnabled ? _saveKeySandbox : _saveKey;
            _dataService.SetObject(key, builderJson);
            
            // SetObject stores the value and Save then commits the data service.
            _dataService.Save();
        }

        /// <summary>
        /// Each call makes a new root object; containers from earlier loads are not reused here.
        /// </summary>
        private void CreateParent()
        {
            _container = new GameObject("Construction").transform;
            _container.tag = "BuildFoundation";
        }

        /// <summary>
        /// Returns true only when a save existed with at least one section, counting sections whose
        /// element could not be found.
        /// </summary>
        public bool Load()
        {
            var sceneName = SceneManager.GetActiveScene().name;
            // Map, Splash and GameOver load nothing and leave _loaded and the container as they
            // were.
            if (sceneName == "Map" || sceneName == "Splash" || sceneName == "GameOver")
            {
                return false;
            }

            // Only the dictionary is cleared; view objects from an earlier load are not destroyed
            // here.
            _instances?.Clear();
            CreateParent();
            var key = global::Save.SaveGameManager.SandboxEnabled ? _saveKeySandbox : _saveKey;
            var builderJson = _dataService.GetObject<BuilderJson>(key);
            if (builderJson != null)
            {
                TransformHelpers.DestroyChildren(_container);
                foreach (var section in builderJson.Sections)
                {
                    // Old element names in saves are mapped to their current names before lookup,
                    // for example "Wall" becomes "WoodenWall".
                    switch (section.Element)
                    {
                        case "Wall":
                            section.Element = "WoodenWall";
                            break;
                        case "Fence":
                            section.Element = "WoodenFence";
                            break;
                       case "Foundation":
                            section.Element = "WoodenFoundation";
                            break;
                    }

                    // Sections whose element is unknown are skipped and so are dropped by the next
                    // Save.
                    if (_constructions.FindSafe(section.Element, out var construction))
                    {
                        Create(section, construction);
                    }
                }
            }

            // Set after the rebuild so Save works from here on.
            _loaded = true;
            // Constructions are shown only when the active scene is "Game".
            _woodChop.ShowConstructions(SceneManager.GetActiveScene().name == "Game");

            // Runs after loading so seasonal and trap items that were saved are removed at once.
            RemoveUnnecessaryBuilding();

            _buildingsChange.Fire(GetBuildedItems());
            
            if (global::Save.SaveGameManager.SandboxEnabled)
            {
                // A missing normal save falls back to an empty BuilderJson, which leaves the
                // static list empty.
                var normalModeBuildings = _dataService.GetObject<BuilderJson>(_saveKey, new BuilderJson());
                _mainGameBuildings = normalModeBuildings.Sections.Select(x => x.Element).ToList();
            }

            return builderJson != null && builderJson.Sections.Count > 0;
        }

        /// <summary>
        /// Answers from the list filled by the last sandbox Load.
        /// </summary>
        public static bool IsBuildInMainGame(string uid)
        {
            return _mainGameBuildings.Contains(uid);
        }

        /// <summary>
        /// Removes every instance whose element is in the fixed list.
        /// </summary>
        private void RemoveUnnecessaryBuilding()
        {
            var redundantBuildings = new List<string>
            {
                "HalloweenPumpkin",
                "HalloweenStation",
                "ChristmasTreeStation",
                "LobsterTrap",
                "NetForCatching"
            };

            // Uids are copied into a list first because RemoveObject changes _instances, and
            // changing a dictionary while enumerating it throws.
            foreach (var uid in _instances.Values.Where(x => redundantBuildings.Contains(x.Element)).Select(x => x.Uid).ToList())
            {
                // Checked again because removing one item can cascade and remove another one still
                // in the list.
                if (_instances.ContainsKey(uid))
                {
                    RemoveObject(uid);
                }
            }
        }

        /// <summary>
        /// Forwards by Uid, so it gets the same cascade and last-ground rule as the string
        /// overload.
        /// </summary>
        public void RemoveObject(ConstructionInstance instance)
        {
            RemoveObject(instance.Uid);
        }

        /// <summary>
        /// Returns false for an unknown Uid, a destroyed view or a last ground piece; true once
        /// removed with its unsupported dependents.
        /// </summary>
        public bool RemoveObject(string uid)
        {
            try
            {
                // The indexer throws KeyNotFoundException for an unknown Uid, which the catch
                // below turns into false.
                var instance = _instances[uid];
                if (instance == null || instance.gameObject == null)
                {
                    return false;
                }
                
                var constuction = _constructions.Find(instance.Section.Element);

                if (instance.Element != "ColliderBarrier")
                {
                    if (instance.GetComponent<BoxCollider>() != null)
                    {
                        // The effect is placed at the collider's local centre added to the world
                        // position, with no rotation or scale applied.
                        _woodChop.Show(instance.transform.position + instance.GetComponent<BoxCollider>().center);
                    }
                    else
                    {
                        _woodChop.Show(instance.transform.position);
                    }
                }

                // At least one ground piece is kept; note the chop effect above has already played
                // by the time removal is refused.
                if (constuction.SectionType == SectionType.Ground && CountGround() <= 1)
                {
                    return false;
                }

                // Every IDestroyable in the view's hierarchy is told before anything is removed.
                var childs = instance.GetComponentsInChildren<IDestroyable>();
                foreach (var child in childs)
                {
                    child.OnDestroyed();
                }

                // The section leaves Building before RemoveChilds runs, so support checks no
                // longer count this piece and dependents may be removed in turn.
                _building.Remove(instance.Section);
                _instances.Remove(uid);
                instance.Destory();
                RemoveChilds(instance);
                return true;
            }
            
            catch (KeyNotFoundException exception)
            {
                Debug.Log($"KeyNotFoundException {exception.Message}");
                return false;
            }
           
        }

        /// <summary>
        /// Upgrades in place: the level goes up by one and a view from the next level's prefab
        /// replaces the old one under the same Uid.
        /// </summary>
        public void ChangeView(string uid)
        {
            if (!_instances.ContainsKey(uid)) return;
            
            var old = _instances[uid];
            var construction = _constructions.Find(old.Element);
            // The level is changed on the shared Section, so the next Save stores the new level.
            old.Section.Level++;
            
            var instance = CreateView(old.Section, construction);

            _instances[uid] = instance;
            old.Destory();
        }

        /// <summary>
        /// Looks up each element's definition per call, so its cost grows with the number of
        /// instances.
        /// </summary>
        private int CountGround()
        {
            var count = 0;
            foreach (var pair in _instances)
            {
                var construction = _constructions.Find(pair.Value.Section.Element);
                if (construction.SectionType == SectionType.Ground)
                    count++;
            }

            return count;
        }

        /// <summary>
        /// Returns the position of the first section at the given place that has an empty child
        /// slot facing freePlace.
        /// </summary>
        public Vector3 GetFreeSectionAir(Air place, Air freePlace)
        {
            var sections = _building.GetSectionsByAir(place);

            foreach (var section in sections)
            {
                var construction = _constructions.Find(section.Element);

                if (construction == null)
                {
                    // An unknown element ends the search early with the same fallback as finding
                    // nothing.
                    return new Vector3(0f, 3f, 0f);
                }

                var childs = GetChilds(section, construction.SectionType);
                foreach (var child in childs)
                {
                    if (child.Orientation == freePlace)
                    {
                        if (_building.IsEmpty(child, out _))
                        {
                            return section.Position;
                        }
                    }
                }
            }

            // Fallback when no free slot is found: a point 3 units above the origin.
            return new Vector3(0f, 3f, 0f);
        }

        /// <summary>
        /// Cascade step of removal: every child slot of the removed section is checked for a piece
        /// that has lost its support.
        /// </summary>
        private void RemoveChilds(ConstructionInstance construction)
        {
            var element = _constructions.Find(construction.Element);
            if (element == null)
            {
                return;
            }
            var childs = GetChilds(construction.Section, element.SectionType);
            // GetChilds returns null for section types it does not map, leaving nothing to check.
            if (childs != null)
            {
                foreach (var child in childs)
                {
                    TryRemoveChild(child);
                }
            }
        }

        private void TryRemoveChild(SectionChild child)
        {
            // IsEmpty hands back the occupying section when the slot is taken; only occupied slots
            // are tested for support.
            if (!_building.IsEmpty(child, out var section))
            {
                if (!HasSupport(section))
                {
                    // This goes through RemoveObject, so the cascade continues outward from each
                    // piece removed.
                    RemoveObject(section.Uid);
                }
            }
        }

        /// <summary>
        /// Uses the support type from the section's own construction definition.
        /// </summary>
        public bool HasSupport(Section section)
        {
            return HasSupport(section, GetElement(section.Element).SupprotType);
        }

        /// <summary>
        /// A section counts as supported when some occupied support slot holds a section that, in
        /// turn, lists this section among its children; both sides must agree.
        /// </summary>
        public bool HasSupport(Section section, SectionType supportType)
        {
            var hasSupport = false;
            var supports = GetSupportChilds(section, supportType);
            
            if (supports != null)
            {
                foreach (var support in supports)
                {
                    if (!_building.IsEmpty(support, out var supportSection))
                    {
                        // The supporter's children are taken by the supporter's own support type,
                        // not the type passed in.
                        var supportChilds = GetChilds(supportSection, GetElement(supportSection.Element).SupprotType);

                        if (supportChilds != null)
                        {
                            foreach (var supportChild in supportChilds)
                            {
                                if (supportChild.CompareTo(section))
                                {
                                    hasSupport = true;
                                    break;
                                }
                            }
                        }

                        if (hasSupport)
                        {
                            break;
                        }
                    }
                }
            }

            return hasSupport;
        }

        /// <summary>
        /// Only objects on the Foundation layer count; the result is the largest absolute x or z
        /// plus 0.5, for example foundations at x -3 and 2 give 3.5.
        /// </summary>
        private float MostDistantCoord(string coord)
        {
            float num = 0f;
            foreach (KeyValuePair<string, ConstructionInstance> instance in _instances)
            {
                if (instance.Value.gameObject.layer == LayerMask.NameToLayer("Foundation"))
                {
                    switch (coord)
                    {
                        case "x":
                            if (Mathf.Abs(instance.Value.transform.position.x) > num)
                            {
                                num = Mathf.Abs(instance.Value.transform.position.x);
                            }
                            break;
                        case "z":
                            if (Mathf.Abs(instance.Value.transform.position.z) > num)
                            {
                                num = Mathf.Abs(instance.Value.transform.position.z);
                            }
                            break;
                    }
                }
            }
            // With no foundations, or a key other than "x" or "z", the result is 0.5.
            return num += 0.5f;
        }

        /// <summary>
        /// Largest distance of any construction from the world origin, with no margin added.
        /// </summary>
        private float MostDistantConstruction()
        {
            float num = 0f;
            foreach (KeyValuePair<string, ConstructionInstance> instance in _instances)
            {
                if (instance.Value.transform.position.magnitude > num)
                {
                    num = instance.Value.transform.position.magnitude;
                }
            }
            return num;
        }

        /// <summary>
        /// The result of MostDistantCoord is never below 0.5, so the zero check only fills the
        /// cache when no instance has been created yet.
        /// </summary>
        public float GetRaftLengthByCoordX()
        {
            if (_raftSizeByCoordX == 0f)
            {
                _raftSizeByCoordX = MostDistantCoord("x");
            }
            return _raftSizeByCoordX;
        }

        public float GetRaftLengthByCoordZ()
        {
            if (_raftSizeByCoordZ == 0f)
            {
                _raftSizeByCoordZ = MostDistantCoord("z");
            }
            return _raftSizeByCoordZ;
        }

        /// <summary>
        /// Never below 6, so with no constructions yet the field's 0 gives 6.
        /// </summary>
        public float GetRecommenedDistance()
        {
            return _recommendedRadiusForShark < 6f ? 6f : _recommendedRadiusForShark;
        }

        /// <summary>
        /// Both in-water types use the ground support slots as their children; types not listed
        /// give null.
        /// </summary>
        private SectionChild[] GetChilds(Section section, SectionType type)
        {
            switch (type)
            {
                case SectionType.Ground:
                    return section.Ground();
                case SectionType.Wall:
                    return section.Wall();
                case SectionType.Center:
                    return section.Center();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Center maps to the barrel support slots and AirGround to the air slots; types not listed
        /// give null.
        /// </summary>
        private SectionChild[] GetSupportChilds(Section section, SectionType supportType)
        {
            switch (supportType)
            {
                case SectionType.Ground:
                    return section.SupportGround();
                case SectionType.Wall:
                    return section.SupportWall();
                case SectionType.Center:
                    return section.SupportBarrle();
                case SectionType.InWater:
                    return section.SupportGround();
                case SectionType.InWaterConnected:
                    return section.SupportGround();
                case SectionType.AirGround:
                    return section.SupportAir();
                default:
                    return null;
            }
        }

        public Construct.Model.Construction GetElement(string uid)
        {
            return _constructions.Find(uid);
        }

        /// <summary>
        /// Returns null rather than throwing when the Uid is unknown.
        /// </summary>
        public ConstructionInstance Find(string uid)
        {
            if (_instances.ContainsKey(uid))
                return _instances[uid];
            return null;
        }

        /// <summary>
        /// Counts instances of the element; an amount of 0 or less is always met.
        /// </summary>
        public bool IsBuild(string uid, int amount = 1)
        {
            var instances = _instances.Values.Count(x => x.Element == uid);
            return instances >= amount;
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching _instances.
        /// </summary>
        public List<ConstructionInstance> GetConstructions()
        {
            var constructions = new List<ConstructionInstance>();
            foreach (var pair in _instances)
            {
                constructions.Add(pair.Value);
            }

            return constructions;
        }

        /// <summary>
        /// Matches by substring of the element, so "Wall" also matches "WoodenWall"; which match
        /// comes first follows dictionary order.
        /// </summary>
        public ConstructionInstance GetFirst(string name)
        {
            return _instances.Values.FirstOrDefault(x => x.Element.Contains(name));
        }

        /// <summary>
        /// Passes the station and drop container parts of an instance to their managers.
        /// </summary>
        public void Replace(ConstructionInstance instance)
        {
            var uiStationComponent = instance.GetComponent<UIStationComponent>();
            if (uiStationComponent != null)
            {
                _stationManager.Replace(uiStationComponent);
            }

            var dropContainerComponent = instance.GetComponent<DropContainerComponent>();
            if (dropContainerComponent != null)
            {
                _dropContainerManager.Replace(dropContainerComponent);
            }
        }

        /// <summary>
        /// Null input or an unknown element answers true; an element with support type None answers
        /// false; otherwise true when any child slot is occupied.
        /// </summary>
        public bool HasChilds(ConstructionInstance construction)
        {
            if (construction == null)
            {
                return true;
            }

            var element = _constructions.Find(construction.Element);
            if (element == null)
            {
                return true;
            }

            var childs = GetChilds(construction.Section, element.SectionType);
            var result = false;
            if (element.SupprotType != SectionType.None)
            {
                if (childs != null)
                {
                    foreach (var child in childs)
                    {
                        if (!_building.IsEmpty(child, out var section))
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only the dictionary is emptied; the Building model and the scene objects are left as
        /// they are.
        /// </summary>
        public void Clear()
        {
            _instances.Clear();
        }
    }
}
