/*
 * Creates and caches item storages by uid and builds cell and stack containers over them. It also
 * keeps named long entries and moves all of it to and from PlayerJson. Any storage requested
 * through the settings-based or id-based methods is shared by uid, and only these cached storages
 * are saved. Composite containers join several storages in a SuperStorage and are tracked so
 * ResizeBackpack can reach them. Load restores cells while renaming old container ids and items,
 * then reshapes the belt. Save rewrites the container and entry lists and drops a legacy
 * data-service key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Acme.Cloud.DataService.Interfaces;
using Containers.Models;
using Things.Enums;
using Things.Models;
using UnityEngine;
using Zenject;
using Save.Models;
using Survival.Models;
using Thing = Things.Models.Item;

namespace Containers.Controllers {
    public class ContainersFactory {
        private readonly Things.Models.Items _database;
        private readonly IDataService _service;
        /// <summary>
        /// Storages keyed by uid. Save persists exactly these.
        /// </summary>
        private readonly Dictionary<string, IStorage> _storages = new Dictionary<string, IStorage>();
        /// <summary>
        /// Holds only composite containers built over SuperStorage. ResizeBackpack resizes their
        /// storages.
        /// </summary>
        private readonly Dictionary<string, AbstractContainer> _containers = new Dictionary<string, AbstractContainer>();
        private readonly Dictionary<string, LongEntry> _entries = new Dictionary<string, LongEntry>();

        public ContainersFactory(Things.Models.Items database, IDataService service) {
            _database = database;
            _service = service;
        }
        
        public Dictionary<string, IStorage> Storages => _storages;

        /// <summary>
        /// True while the data service still holds the legacy key. Save deletes that key when
        /// present.
        /// </summary>
        bool _hasOldContainers => _service.Has("ListOfAllContainers");

        /// <summary>
        /// Get-or-create by uid. For an existing uid the settings are ignored, so a second call
        /// with a different Size returns the first storage unchanged.
        /// </summary>
        public IStorage Container(Storage.Settings settings) {
            string uid = settings.Uid;
            if (!_storages.ContainsKey(uid)) {
                _storages[uid] = new Models.Storage(settings);
            }
            return _storages[uid];
        }

        public IStorage Container(string id, int length) {
            string uid = id;
            if (!_storages.ContainsKey(uid)) {
                _storages[uid] = new Models.Storage(new Models.Storage.Settings { Size = length, Uid = uid });
            }
            return _storages[uid];
        }

        public CellContainer Cell(Storage.Settings settings) {
            // A new container object on each call, sharing the cached storage with every other
            // container on the same uid.
            return new CellContainer(Container(settings), _database);
        }

        public CellContainer Cell(IStorage container) {
            return new CellContainer(container, _database);
        }

        public StackContainer Stack(Storage.Settings settings) {
            return new StackContainer(Container(settings), _database);
        }

        /// <summary>
        /// This storage is not put in _storages, so Save does not write it unless it was registered
        /// elsewhere.
        /// </summary>
        public StackContainer Stack(Storage storage) {
            return new StackContainer(storage, _database);
        }

        /// <summary>
        /// When the uid already exists, the stored entry wins and the argument is ignored.
        /// Otherwise a new LongEntry copying Key and Value is stored and returned, so later edits
        /// to the argument do not reach it.
        /// </summary>
        public LongEntry Entry(string uid, LongEntry entry) {
            if (_entries.ContainsKey(uid)) {
                return _entries[uid];
            }

            LongEntry result = new LongEntry() { Key = entry.Key, Value = entry.Value };
            _entries[uid] = result;
            return result;
        }

        public StackContainer SuperStack(Storage.Settings a, Storage.Settings b) {
            return SuperStack(Container(a), Container(b));
        }

        public CellContainer SuperCell(Storage.Settings a, Storage.Settings b) {
            return SuperCell(Container(a), Container(b));
        }
        
        /// <summary>
        /// Each settings object goes through Container, so every part is registered in _storages
        /// and shared by uid.
        /// </summary>
        public CellContainer MultyCell(params Storage.Settings[] storages) {
            List<IStorage> containers = new List<IStorage>();
            foreach (var storage in storages) {
                containers.Add(Container(storage));
            }
            
            return MultyCell(containers);
        }
        
        private StackContainer SuperStack(IStorage a, IStorage b) {
            // The uid ends in a random number from 0 to 999999. If a container is already stored
            // under that uid, it is returned instead of the new combination.
            SuperStorage super = new SuperStorage($"SuperStackContainer{UnityEngine.Random.Range(0,1000000)}");
            super.Add(a);
            super.Add(b);
            
            if (!_containers.ContainsKey(super.Uid)) {
                _containers[super.Uid] = new StackContainer(super, _database);
            }
            return (StackContainer) _containers[super.Uid];
        }
        
        private CellContainer SuperCell(IStorage a, IStorage b) {
            SuperStorage super = new SuperStorage($"SuperCellContainer{UnityEngine.Random.Range(0,1000000)}");
            super.Add(a);
            super.Add(b);
            
            if (!_containers.ContainsKey(super.Uid)) {
                _containers[super.Uid] = new CellContainer(super, _database);
            }
            return (CellContainer) _containers[super.Uid];
        }
        
        private CellContainer MultyCell(List<IStorage> storages) {
            SuperStorage super = new SuperStorage($"MultyCellContainer{UnityEngine.Random.Range(0,1000000)}");

            foreach (var storage in storages) {
                super.Add(storage);    
            }
            
            if (!_containers.ContainsKey(super.Uid)) {
                _containers[super.Uid] = new CellContainer(super, _database);
            }
            return (CellContainer) _containers[super.Uid];
        }

        public void Load(PlayerJson playerJson) {
            if (playerJson.Containers != null) {
                foreach (StorageJson storage in playerJson.Containers) {

                    // Renaming happens first so saved cells land in the storage under its current
                    // name.
                    storage.U = RenameOldContainer(storage);
                    
                    // A new storage gets the saved length, while an existing one keeps its own.
                    // The loop below runs over the container's cell count.
                    IStorage container = Container(storage.U, storage.C.Length);
                    
                    for (int i = 0; i < container.Cells.Length; i++) {
                        var cellData = storage.C[i]; 

                        string uid = cellData.U;
                        // Listed items are skipped, and the target cell keeps whatever it held
                        // before.
                        if (UnnecessaryThing(uid)) {
                            // Логика тех вещей которые мы меняем или убираем или туда такого
                            continue;
                        }
                        
                        if (uid == "WoodenHammer") {
                            uid = "Hammer";
                        }
                        
                        // Quantity and durability come straight from the saved cell.
                        container.Cells[i].Set(_database.Get(uid), cellData.Q, cellData.D);
                    }

                    // One change notification per storage, after all its cells are set.
                    container.Fire();
                }
            }
            
            if (playerJson.Entries != null) {
                // Entries are replaced only when the save has them. UidEntries[i] is paired with
                // Entries[i], and Dictionary.Add throws on a repeated uid.
                _entries.Clear();

                for (int i = 0; i < playerJson.Entries.Length; i++) {
                    _entries.Add(playerJson.UidEntries[i], playerJson.Entries[i]);
                }
            }
            
            // Runs after every load, even when the save had no containers.
            ChangeBelt();
        }

        /// <summary>
        /// Forces the belt to 5 slots. Slots 0 and 1 may keep only Tools, Weapon or
        /// LongrangedWeapon items. Any other item there, and every item in slots 2 to 4, is
        /// recorded in Other.AddItemAfterSetNewInterface at the same index and cleared from the
        /// belt. Slot 0 is then selected.
        /// </summary>
        private void ChangeBelt() {
            ResizeStorage("Belt", 5);

            foreach (var storage in _storages) {
                if (storage.Value.Uid.Equals("Belt")) {
                    for (int i = 0; i < 5; i++) {
                        var cell = storage.Value.Cells[i];

                        if (cell.Thing == null) {
                            continue;
                        }
                        
                        // && binds tighter than ||, so this reads as (slot below 2 and not a tool
                        // or weapon) or slot 2 and above.
                        if (i < 2 && cell.Thing.Kind != ThingClass.Tools &&
                            cell.Thing.Kind != ThingClass.Weapon && cell.Thing.Kind != ThingClass.LongrangedWeapon || i >= 2) {
                            Other.AddItemAfterSetNewInterface.Item[i] = cell.Thing.Uid.Uid;
                            Other.AddItemAfterSetNewInterface.Quantity[i] = cell.Quantity;
                            cell.Reset();
                        } 
                    }

                    storage.Value.Cells[0].Selected = true;
                }
            }
        }

        private bool UnnecessaryThing(string uid) {
            // Exact, case-sensitive matches. The empty string is included, so cells saved without
            // a uid are skipped as well.
            var removedThings = new[] {
                string.Empty, "PumpkinSeed", "Candle", "Pumpkin", "ChristmasToyStar", "ChristmasToyRed",
                "ChristmasToyYellow", "ChristmasToyBlue", "TreeCone", "Garland", "SantaHat",
                "SantaPants", "SantaJacket", "SantaBoots"
            };

            foreach (var removeUid in removedThings) {
                if (removeUid == uid) {
                    return true;
                }
            }

            return false;
        }

        private string RenameOldContainer(StorageJson storage) {
            string uid = storage.U;
            // Empty parts are dropped, so "ChestNormal.5" splits into two parts and becomes
            // "Input.5". Ids with any other first part keep their name.
            var result = uid.Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
            if (result.Length > 0 && result[0] == "ChestNormal") {
                uid = "Input." + result[1];
            }             
            
            return uid;
        }
        
        public void Save(PlayerJson playerJson) {
            int iterator = 0;
            
            if (_hasOldContainers) {
                _service.Delete("ListOfAllContainers");
            }
            
            playerJson.Containers = new List<StorageJson>();
            
            foreach (var key in _storages) {
                StorageJson storage = new StorageJson(key.Key, key.Value.Length);

                // i counts written cells separately from j, so null cells are skipped and later
                // cells move up. For example, [a, null, b] is saved as C[0]=a and C[1]=b.
                int i = 0;
                for (int j = 0; j < key.Value.Cells.Length; j++) {
                    Cell item = key.Value.Cells[j];
                    if (item == null) {
                        continue;
                    }

                    storage.C[i] = CellData.Create(item);
                    
                    i++;
                }
                
                playerJson.Containers.Add(storage);
            }

            // Entries are written as two parallel arrays in dictionary order, and Load pairs them
            // again by index.
            playerJson.UidEntries = new string[_entries.Count];
            playerJson.Entries = new LongEntry[_entries.Count];

            iterator = 0;
            foreach (var key in _entries) {
                playerJson.UidEntries[iterator] = key.Key;
                playerJson.Entries[iterator] = key.Value;
                iterator++;
            }
        }

        /// <summary>
        /// Resizes the "Backpack" storage and also every composite container's storage to the same
        /// size.
        /// </summary>
        public void ResizeBackpack(int size) {
            ResizeStorage("Backpack", size);

            foreach (var container in _containers) {
                container.Value.Storage.Resize(size);
            }
        }
        
        public void ResizeStorage(string uid, int size) {
            foreach (var container in _storages) {
                if (container.Value.Uid.Equals(uid)) {
                    // Resize is called only when the length actually differs.
                    if (container.Value.Cells.Length != size) {
                        container.Value.Resize(size);
                    }
                }
            }
        }

        public void RemoveAllContainers() {
            foreach (var storage in _storages.Values) {
                // Cells are cleared before the caches drop the storages, so anyone still holding a
                // storage sees it empty. Entries stay but their values drop to 0.
                storage.Clear();
            }
            
            _containers.Clear();
            _storages.Clear();

            foreach (var entry in _entries.Values) {
                entry.Value = 0;
            }
        }
        
        public bool RemoveContainer(string storageUid) {
            // Only drops the uid from the cache, so it is no longer saved. Returns false when the
            // uid is not present.
            return _storages.Remove(storageUid);
        }
    }
}
