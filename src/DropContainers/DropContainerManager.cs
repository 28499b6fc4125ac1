/*
 * Keeps one rolled Container for each DropContainerComponent. The container is made on the first
 * CreateContainer, Replace or pickup and reused after that. Initialize subscribes Open to the
 * pickup signal and DestroyCurrent to the destroy signal. Open sets Current and fires the window
 * transition for the component's type, and those windows then read Current. Destroying drops the
 * component from both sets and then either hands a construction to ConstructionDestroy or destroys
 * the game object. The component's own OnDestroy event also drops it, so a container destroyed
 * elsewhere loses its loot entry too.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Boxes;
using Construct.Model;
using Containers.Models;
using DropContainers.Models;
using Installers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Models;
using UnityEngine;
using Zenject;

namespace DropContainers
{
    // Rolls the loot of every drop container in the world (enemies, island chests, loot boxes on the raft),
    // opens the window that suits a picked container and destroys the container once it is looted.
    public class DropContainerManager : IInitializable, ILateDisposable
    {
        private const string MainBox = "MainBox";

        /// <summary>
        /// Loot for each world container. Later lookups return the same Container until the
        /// component is forgotten, so reopening a container never rerolls it.
        /// </summary>
        private readonly Dictionary<DropContainerComponent, Container> _containers =
            new Dictionary<DropContainerComponent, Container>();
        /// <summary>
        /// Components whose looted destruction goes through ConstructionDestroy instead of plain
        /// object destruction. Filled by CreateContainer with isConstruction and by Replace.
        /// </summary>
        private readonly HashSet<DropContainerComponent> _constructions = new HashSet<DropContainerComponent>();

        private readonly Resource.DropContainers _dropContainers;
        private readonly Items _items;
        private readonly OnPickupDropContainer _onPickup;
        private readonly DestroyDropContainer _destroyDropContainer;
        private readonly ConstructionDestroy _constructionDestroy;
        private readonly ScreenStateChange _stateChange;
        private readonly Transitions _transitions;
        private readonly BoxSettings _boxSettings;

        /// <summary>
        /// Stops Initialize from subscribing twice and LateDispose from unsubscribing handlers that
        /// were never added.
        /// </summary>
        private bool _isListen;

        /// <summary>
        /// boxSettings is optional. Without it, MainBoxSize returns 0 and a main box rolls as many
        /// items as its content allows.
        /// </summary>
        public DropContainerManager(Resource.DropContainers dropContainers, Items items, OnPickupDropContainer onPickup,
            DestroyDropContainer destroyDropContainer, ConstructionDestroy constructionDestroy,
            ScreenStateChange stateChange, Transitions transitions, BoxSettings boxSettings = null)
        {
            _dropContainers = dropContainers;
            _items = items;
            _onPickup = onPickup;
            _destroyDropContainer = destroyDropContainer;
            _constructionDestroy = constructionDestroy;
            _stateChange = stateChange;
            _transitions = transitions;
            _boxSettings = boxSettings;
        }

        // The container that the player opened last; the loot windows work on it.
        public Container Current { get; private set; }

        private DropContainerComponent CurrentComponent { get; set; }

        public void Initialize()
        {
            if (_isListen)
            {
                return;
            }

            _onPickup.Listen(Open);
            _destroyDropContainer.Listen(DestroyCurrent);
            _isListen = true;
        }

        public void LateDispose()
        {
            if (!_isListen)
            {
                return;
            }

            _onPickup.Unlisten(Open);
            _destroyDropContainer.Unlisten(DestroyCurrent);
            _isListen = false;
        }

        #region Create

        public Container CreateContainer(GameObject owner)
        {
            // A null owner, or one without the component, gives null, the same as Register does
            // for a null component.
            var component = owner == null ? null : owner.GetComponent<DropContainerComponent>();
            return Register(component, null, 0);
        }

        public Container CreateContainer(DropContainerComponent component, bool isConstruction)
        {
            if (isConstruction && component != null)
            {
                // The component is marked even if it is already registered; Register then returns
                // its existing loot unchanged.
                _constructions.Add(component);
            }

            return Register(component, null, 0);
        }

        public Container CreateContainer(DropContainerComponent component, string prize, int probabilityPrize)
        {
            // The prize and its probability only apply when this call creates the container; for a
            // registered component the existing Container comes back as it is.
            return Register(component, prize, probabilityPrize);
        }

        private Container Get(DropContainerComponent component)
        {
            // A miss rolls new loot, so opening a container that nobody created beforehand still
            // gets loot.
            return component != null && _containers.TryGetValue(component, out var container)
                ? container
                : Register(component, null, 0);
        }

        // A construction with a container was moved: it keeps its loot.
        public void Replace(DropContainerComponent component)
        {
            if (component == null)
            {
                return;
            }

            _constructions.Add(component);
            Get(component);
        }

        private Container Register(DropContainerComponent component, string prize, int probabilityPrize)
        {
            if (component == null)
            {
                return null;
            }

            if (_containers.TryGetValue(component, out var existing))
            {
                return existing;
            }

            // The table may have no model for this component. Roll then gives no loot, and the uid
            // below falls back to the component's own.
            var model = _dropContainers.Get(component);
            var type = component.TypeDropContainers;
            // A main box rolls exactly MainBoxSize items; passing 0 lets Roll choose the count
            // from the content.
            var loot = Roll(model, type == TypeDropContainers.Main ? MainBoxSize() : 0);
            var prizeItem = string.IsNullOrEmpty(prize) ? null : _items.Get(prize);
            // The prize takes the last slot with count 1. With three rolled items the third one is
            // replaced; with none, the prize becomes the only item. The prize is skipped for other
            // types or an unknown item uid.
            if (type == TypeDropContainers.Main && prizeItem != null)
            {
                var main = new KeyValuePair<Item, int>(prizeItem, 1);
                if (loot.Count > 0)
                {
                    loot[loot.Count - 1] = main;
                }
                else
                {
                    loot.Add(main);
                }
            }

            // The storage is sized to the loot but has at least one cell, so an empty roll still
            // gets a usable storage. The instance id keeps storage uids apart between objects.
            var storage = new Storage(new Storage.Settings
            {
                Uid = "DropContainer." + component.GetInstanceID(),
                Size = Mathf.Max(1, loot.Count)
            });
            // Cell i gets loot item i, and the size above guarantees enough cells.
            for (var i = 0; i < loot.Count; i++)
            {
                storage.Cells[i].Put(loot[i].Key, loot[i].Value);
            }

            // The model's uid wins; the display name prefers the component's uid and falls back to
            // that uid when the component's uid is empty.
            var uid = model != null ? model.Uid : component.Uid;
            var container = new Container
            {
                Uid = uid,
                Name = string.IsNullOrEmpty(component.Uid) ? uid : component.Uid,
                ItemsToDrop = storage,
                ProbalityMainPrize = probabilityPrize
            };

            _containers[component] = container;
            // Drops the entry when the component is destroyed by any route, so the maps do not
            // keep dead components.
            component.OnDestroy += () => Forget(component);
            return container;
        }

        private int MainBoxSize()
        {
            // One item per cost step of the MainBox setting. Missing settings, a missing entry or
            // null costs give 0.
            var setting = _boxSettings == null ? null : _boxSettings.Get(MainBox);
            return setting == null || setting.Costs == null ? 0 : setting.Costs.Length;
        }

        // The items of a container: as many as its content says, or exactly count (a main box has one per step).
        private List<KeyValuePair<Item, int>> Roll(DropContainerModel model, int count)
        {
            var loot = new List<KeyValuePair<Item, int>>();
            var content = model == null ? null : model.Content;
            // A missing model, missing content or an empty item list yields an empty list,
            // whatever count was asked for.
            if (content == null || content.Items == null || content.Items.Count == 0)
            {
                return loot;
            }

            if (count <= 0)
            {
                // Int Random.Range excludes its max, hence the +1. Example: MinCommon 2, MaxCommon
                // 5 and three items roll 2 to 5, which the clamp lowers to 3 at most and raises to
                // 1 at least.
                count = Mathf.Clamp(Random.Range(content.MinCommon, content.MaxCommon + 1), 1, content.Items.Count);
            }

            // Draws without repeats until every non-null entry is used, then refills. Example:
            // three entries and count 5 draw all three once, then two more from a fresh pool.
            var pool = new List<ItemEntry>();
            for (var i = 0; i < count; i++)
            {
                if (pool.Count == 0)
                {
                    pool.AddRange(content.Items.Where(x => x != null));
                    if (pool.Count == 0)
                    {
                        // Only null entries leave the loot short instead of looping forever.
                        break;
                    }
                }

                var entry = PickByChance(pool);
                pool.Remove(entry);
                // An entry with an unknown item uid still uses up its draw, so the loot can end up
                // shorter than count.
                var item = _items.Get(entry.Uid);
                if (item != null)
                {
                    // Entry counts below 1 are raised to 1.
                    loot.Add(new KeyValuePair<Item, int>(item, Mathf.Max(1, entry.Count)));
                }
            }

            return loot;
        }

        private static ItemEntry PickByChance(List<ItemEntry> pool)
        {
            // Weighted pick; negative chances count as 0. Example: chances 1 and 3 give a roll in
            // 0..4. A roll of 2.5 becomes 1.5 after the first entry and -1.5 after the second, so
            // the second entry is picked.
            var roll = Random.Range(0f, pool.Sum(x => Mathf.Max(0f, x.Chance)));
            foreach (var entry in pool)
            {
                roll -= Mathf.Max(0f, entry.Chance);
                if (roll < 0f)
                {
                    return entry;
                }
            }

            // Reached when all chances are 0 (the roll stays 0 and is never below 0), or when the
            // roll equals the total exactly. Either way the last entry is taken.
            return pool[pool.Count - 1];
        }

        #endregion

        #region Open and destroy

        private void Open(DropContainerComponent component)
        {
            if (component == null)
            {
                return;
            }

            // Get registers the component on its first pickup, so Current is not null after this
            // line.
            Current = Get(component);
            CurrentComponent = component;

            // Main passes the container to the main box window. Close2 opens the army box window
            // without arguments. Close and every other type switch to the backpack screen and open
            // it with different strings.
            switch (component.TypeDropContainers)
            {
                case TypeDropContainers.Main:
                    _transitions.MainBox.Fire(Current);
                    break;
                case TypeDropContainers.Close2:
                    _transitions.ArmyBox.Fire();
                    break;
                case TypeDropContainers.Close:
                    _stateChange.Fire(ScreenState.Backpack);
                    _transitions.Backpack.Fire("DropContainerClosed");
                    break;
                default:
                    _stateChange.Fire(ScreenState.Backpack);
                    _transitions.Backpack.Fire("DropContainer");
                    break;
            }
        }

        public void DestroyCurrent()
        {
            // The last opened component is destroyed as looted, not full, so a construction goes
            // through ConstructionDestroy. Current is cleared even if there was nothing to
            // destroy.
            if (CurrentComponent != null)
            {
                Destroy(CurrentComponent, false);
            }

            Current = null;
            CurrentComponent = null;
        }

        public void Destroy(Container container)
        {
            // Reverse lookup by value, a linear pass over the map. An unknown container destroys
            // nothing but still clears Current when it is the current one.
            var component = _containers.FirstOrDefault(x => x.Value == container).Key;
            if (component != null)
            {
                Destroy(component, false);
            }

            if (Current == container)
            {
                Current = null;
                CurrentComponent = null;
            }
        }

        // Takes the container out of the world without looting it (the island it stands on unloads).
        public void FullDestroy(DropContainerComponent component)
        {
            Destroy(component, true);
        }

        private void Destroy(DropContainerComponent component, bool full)
        {
            // Read before Forget, because Forget removes the component from _constructions.
            var isConstruction = _constructions.Contains(component);
            Forget(component);
            // Forget runs first so the maps drop even a component whose object is already
            // destroyed; Unity's == null is true for destroyed objects.
            if (component == null || component.gameObject == null)
            {
                return;
            }

            // A looted construction is removed through ConstructionDestroy on its
            // ConstructionInstance parent. A full destroy, a plain container or a construction
            // without that parent destroys the game object directly.
            var construction = isConstruction && !full ? component.GetComponentInParent<ConstructionInstance>() : null;
            if (construction != null)
            {
                _constructionDestroy.Fire(construction);
            }
            else
            {
                Object.Destroy(component.gameObject);
            }
        }

        private void Forget(DropContainerComponent component)
        {
            // ReferenceEquals instead of == lets a destroyed component, which Unity compares equal
            // to null, still leave both collections.
            if (ReferenceEquals(component, null))
            {
                return;
            }

            _containers.Remove(component);
            _constructions.Remove(component);
        }

        #endregion

        /// <summary>
        /// One window signal for each window a pickup can open, each made once from the
        /// WindowsController.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;
            public readonly OpenSignal<MainBoxOpenManager, Container> MainBox;
            public readonly OpenSignal<ArmyBoxOpenManager> ArmyBox;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
                MainBox = window.Window<MainBoxOpenManager, Container>();
                ArmyBox = window.Window<ArmyBoxOpenManager>();
            }
        }
    }
}
