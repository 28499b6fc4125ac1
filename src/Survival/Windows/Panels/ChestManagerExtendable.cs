/*
 * Manages a chest panel that shows the current station's input storage beside the player's
 * inventory, moves items between them and sells chest extensions. Listen must run first: it picks
 * up the station's storage, registers it with the belt and equipment in the selection manager,
 * wires the view handlers and computes the next size and cost. Put and get move items with
 * TransferBetweenStorages. A get that leaves items behind opens the not-enough-space popup, which
 * retries the get after extending. An extension is paid either through delayed dublon subtraction
 * with an extend-storage popup, or through a video-or-dublons chooser. Unlisten undoes what Listen
 * registered.
 */
using Acme.Gui.Controllers;
using System;
using Containers;
using Containers.Controllers;
using Survival.Views.UIPanels;
using Survival.Widgets;
using UnityEngine;
using Zenject;
using Acme.Gui.Interfaces;
using Acme.Gui.Abstractions;
using Survival.Controllers;
using Survival.Signals;
using Survival.Drag;
using Dublons.Signals;
using Survival.Windows;
using Acme.Gui.Signals;
using DefaultNamespace;
using Survival.Controllers;

namespace Survival.Windows.Panels
{
    public class ChestManagerExtendable : IBackpack, IPanel
    {
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<ExtendStoragePopupManager, ExtendStoragePopupManager.Data> NotEnoughSpace;
            public readonly Acme.Gui.Signals.OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public readonly Acme.Gui.Signals.OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace2;
            public readonly Acme.Gui.Signals.OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;
            public readonly OnBack Back;

            public Transitions(WindowsController window, OnBack back)
            {
                NotEnoughSpace = window.Window<ExtendStoragePopupManager, ExtendStoragePopupManager.Data>();
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                NotEnoughSpace2 = window.Window<NotEnoughSpacePopupManager, Action[]>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
                Back = back;
            }
        }

        readonly UIChestPanelExtendable _view;
        readonly SelectionManager _selection;
        readonly DragInventoryManagerExtendable _inventoryManager;
        readonly UIDragItem _dragItem;
        readonly StationManager _stationManager;
        readonly ExtendableBackpackSettings _settings;
        readonly Transitions _transitions;
        readonly DublonSignals _dublonSignals;
        readonly ContainersFactory _containersFactory;
        readonly AdvertiseShow _advertiseShow;
        readonly InventoryInfoManagerNEW _inventoryInfoManagerNew;
        private readonly PutInPlayer _putInPlayer;
        private readonly IStorage _belt;
        private readonly IStorage _equipment;
        /// <summary>
        /// Input storage of the current station, captured in Listen and used by the extension
        /// methods until the next Listen.
        /// </summary>
        IStorage _storage;
        /// <summary>
        /// Next chest size and cost; RefreshNext sets them only while the chest is below its
        /// maximum size.
        /// </summary>
        int _nextSize;
        int _nextCost;

        public ChestManagerExtendable(
            UIChestPanelExtendable view,
            UIDragItem dragItem,
            StationManager stationManager,
            ExtendableBackpackSettings settings,
            Transitions transitions,
            DublonSignals dublonSignals,
            ContainersFactory containersFactory,
            AdvertiseShow advertiseShow,
            SelectionManager selection,
            DragInventoryManagerExtendable inventoryManager,
            [Inject(Id = "belt")]
            IStorage belt,
            [Inject(Id = "equipment")]
            IStorage equipment,
            PutInPlayer putInPlayer,
            InventoryInfoManagerNEW inventoryInfoManagerNew)
        {
            _view = view;
            _selection = selection;
            _inventoryManager = inventoryManager;
            _dragItem = dragItem;
            _stationManager = stationManager;
            _settings = settings;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _containersFactory = containersFactory;
            _advertiseShow = advertiseShow;
            _inventoryInfoManagerNew = inventoryInfoManagerNew;
            _putInPlayer = putInPlayer;
            _belt = belt;
            _equipment = equipment;
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable========>  " + _view.name);
        }

        public string Uid { get { return "ChestExtendable"; } }

        public void Attach(Transform parent)
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.Attach========>  " + _view.name);
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            // Read again on every Listen, so reopening the panel at another station shows that
            // station's storage.
            _storage = _stationManager.Current.StorageInput;

            _view.SetInventory(_storage);

            // The chest, belt and equipment are registered together with the selection manager;
            // Unlisten unregisters the same three.
            _selection.Register(_storage, _belt, _equipment);
            _selection.Listen(Refresh);
            _view.Listen(OnInventoryClick, OnInventoryDrag, OnBuy, OnBuyVideo, _dragItem, OnPut, OnGet);

            // RefreshNext runs before Refresh, so the buy buttons and cost match the chest's
            // current size.
            RefreshNext();
            Refresh();
            _selection.Refresh();
            _putInPlayer.Listen(OnPutInPlayer);
        }

        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unregister(_storage, _belt, _equipment);
            _view.Unlisten();
            _putInPlayer.Unlisten(OnPutInPlayer);
        }

        void OnGet()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnGet========>  " + _view.name);
            if (!TransferBetweenStorages(_stationManager.Current.StorageInput, _inventoryManager.Inventory))
                _transitions.NotEnoughSpace2.Fire(new Action[] { OnGet });
        }

        void OnPut()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnPut========>  " + _view.name);
            // The result is ignored; anything that does not fit stays in the player inventory and
            // no popup opens.
            TransferBetweenStorages(_inventoryManager.Inventory, _stationManager.Current.StorageInput);
        }

        void OnPutInPlayer()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnPutInPlayer========>  " + _view.name);
            _inventoryInfoManagerNew.PutInPlayer();
        }

        bool TransferBetweenStorages(IStorage from, IStorage to)
        {
            // Works in two passes over the source cells: first it tops up target stacks with the
            // same thing Uid, then it moves the remaining stacks into empty target cells. Example
            // with stack size 10: a source of 7 and a target holding 6 make 13, which is over 10,
            // so the target gets 4 and the source keeps 3. The search then continues, and pass two
            // can put the 3 into an empty cell.
            var toCells = to.Cells;
            var cells = from.Cells;
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] != null && cells[i].Thing != null)
                {
                    for (int j = 0; j < toCells.Length; j++)
                    {
                        if (toCells[j] != null && toCells[j].Thing != null)
                        {
                            if (toCells[j].Thing.Uid.Uid == cells[i].Thing.Uid.Uid &&
                                toCells[j].Quantity < toCells[j].Thing.StackSize)
                            {
                                // When the whole source stack fits, the source cell is reset and
                                // the search for that cell stops.
                                if (cells[i].Quantity + toCells[j].Quantity <= toCells[j].Thing.StackSize)
                                {
                                    toCells[j].Add(cells[i].Quantity);
                                    cells[i].Reset();
                                    break;
                                }
                                else
                                {
                                    // Partial fill: the target is filled to its stack size, and
                                    // the loop keeps looking for another matching stack for the
                                    // rest.
                                    var free = toCells[j].Thing.StackSize - toCells[j].Quantity;
                                    toCells[j].Add(free);
                                    cells[i].Remove(free);
                                }
                            }
                        }
                    }
                }
            }

            // Second pass: each remaining stack, with its durability, goes to the first empty
            // target cell. Null cells are skipped in both passes.
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] != null && cells[i].Thing != null)
                {
                    for (int j = 0; j < toCells.Length; j++)
                    {
                        if (toCells[j] != null && toCells[j].Thing == null)
                        {
                            toCells[j].Set(cells[i].Thing, cells[i].Quantity, cells[i].Durability);
                            cells[i].Reset();
                            break;
                        }
                    }
                }
            }
            // Both the chest view and the player inventory are refreshed whether or not everything
            // moved.
            Refresh();
            _inventoryManager.Refresh();
            // Returns true only when every source cell is now empty or null.
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i] != null && cells[i].Thing != null)
                    return false;
            }
            return true;
        }

        void OnInventoryClick(int index, IStorage storage)
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnInventoryClick========>  " + _view.name);
            _selection.OnClick(index, storage);
        }

        void OnInventoryDrag(int index, IStorage storage)
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnInventoryDrag========>  " + _view.name);
            _selection.OnDrag(index, storage);
        }

        void OnBuy()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnBuy========>  " + _view.name);
            // OnEnoughDublons gets an action from the signal and forwards it to the extend-storage
            // popup rather than resizing here; Next, which does the resize, is the signal's third
            // argument.
            _dublonSignals.DublonDelayedSubtract.Fire(_nextCost, OnEnoughDublons, Next, "chest_extension");
        }

        void OnBuyVideo()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnBuyVideo========>  " + _view.name);
            // The dublon path charges the absolute cost, then resizes with a refresh and goes
            // back; the other dublon callback only goes back. The video path starts the ad and
            // goes back at once.
            var data = new VideoOrDublonsPopupManager.Data()
            {
                OnDublons = () => _dublonSignals.DublonSubtract.Fire(UnityEngine.Mathf.Abs(_nextCost), () =>
                {
                    NextWithRefresh();
                    _transitions.Back.Fire();
                },
                () => { _transitions.Back.Fire(); },
                "chest_extension"),
                OnVideo = () =>
                {
                    OnYes();
                    _transitions.Back.Fire();
                },
                DublonsCost = UnityEngine.Mathf.Abs(_nextCost),
                Uid = "NotEnoughSpace"
            };

            _transitions.VideoOrDublons.Fire(data);

        }

        void OnYes()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnYes========>  " + _view.name);
            _advertiseShow.ShowVideo("chest_extension",OnVideoSucces);
        }

        private void OnVideoSucces(Advertising.Enums.Result result)
        {
            // Only a Success result grows the chest.
            if (result == Advertising.Enums.Result.Success)
                NextWithRefresh();
        }

        void OnEnoughDublons(Action onNext)
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.OnEnoughDublons========>  " + _view.name);
            // The extend-storage popup receives the forwarded action, the chest storage and the
            // type "Chest".
            var data = new ExtendStoragePopupManager.Data
            {
                Actions = new Action[] { onNext },
                Storage = _storage,
                Type = "Chest"
            };

            _transitions.NotEnoughSpace.Fire(data);
        }

        void Next()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.Next========>  " + _view.name);
            // Resizes by storage Uid and rebinds the view to the storage. It does not recompute
            // the next size or cost; NextWithRefresh does both.
            _containersFactory.ResizeStorage(_storage.Uid, _nextSize);
            _view.SetInventory(_storage);
        }

        void NextWithRefresh()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.NextWithRefresh========>  " + _view.name);
            Next();
            RefreshNext();
            Refresh();
        }

        void Refresh()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.Refresh========>  " + _view.name);
            _view.Refresh();
            // The first flag is true when the chest holds anything, the second when the player
            // inventory does.
            _view.RefreshButtons(!IsStorageEmpty(_stationManager.Current.StorageInput), !IsStorageEmpty(_inventoryManager.Inventory));
        }

        /// <summary>
        /// A storage counts as empty when each cell is null or holds no thing; a storage with zero
        /// cells counts as empty.
        /// </summary>
        bool IsStorageEmpty(IStorage storage)
        {
            for (int i = 0; i < storage.Cells.Length; i++)
            {
                if (storage.Cells[i] != null && storage.Cells[i].Thing != null)
                    return false;
            }
            return true;
        }


        void RefreshNext()
        {
            UnityEngine.Debug.Log("Survival.Windows.Panels----ChestManagerExtendable.RefreshNext========>  " + _view.name);
            // At the maximum size, both buttons are hidden and neither the size nor the cost is
            // recomputed.
            if (_storage.Cells.Length >= _settings.MaxSize("Chest"))
            {
                _view.SetButtonVisible(false, false, 180);
                return;
            }
            _settings.Next("Chest", _storage.Cells.Length, out _nextSize, out _nextCost);
            // A negative cost shows the second button instead of the first; the chooser then
            // charges the cost's absolute value.
            if (_nextCost < 0)
            {
                _view.SetButtonVisible(false, true, 180);
            }
            else
            {
                _view.SetButtonVisible(true,false,180);
            }
            // Pushes the new cost and the storage to the view once the buttons are set.
            _view.Refresh(_nextCost, _storage);
        }


    }
}
