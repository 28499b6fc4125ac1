/*
 * Runs the panel where the player fills a locked container's slots with required items and is paid
 * dublons once all slots are full. The static LockUid selects the entry in LongUnlockData and must
 * be set before Attach and Listen, which both read it. Attach builds a storage with one slot per
 * required item and registers it with the SelectionManager. After that, every selection change
 * calls Refresh, which redraws, reapplies the requirements and enables the button once every slot
 * is full. The button pays out, empties the storage, goes back and opens
 * LongUnlockDonePopupManager.
 */
using System;
using System.Collections.Generic;
using Acme.Localization.Interfaces;
using Containers;
using Containers.Controllers;
using DropContainers;
using Dublons.Signals;
using Survival;
using Survival.Controllers;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace InteractionObjects.LongUnlock
{
    public class LongUnlockManager : IBackpack, IPanel
    {
        public static string LockUid;

        private readonly LongUnlockData _data;
        
        private readonly UILongUnlockPanel _view;
        private readonly DropContainerManager _dropContainerManager;
        private readonly ILocalizationInternal _localization;
        private readonly Items _items;
        private readonly ContainersFactory _containersFactory;
        private readonly SelectionManager _selection;
        private readonly Transitions _transitions;
        private readonly DublonSignals _dublonSignals;
        private readonly OnBack _back;

        private IStorage _storage;
        
        private LongUnlockData.LongUnlock _uniqueContainerData;

        public LongUnlockManager(LongUnlockData data,
            UILongUnlockPanel view,
            DropContainerManager dropContainerManager,
            ILocalizationInternal localization,
            Items items,
            ContainersFactory containersFactory,
            DublonSignals dublonSignals,
            OnBack back,
            SelectionManager selection,
            Transitions transitions)
        {
            _data = data;
            _view = view;
            _dropContainerManager = dropContainerManager;
            _localization = localization;
            _items = items;
            _containersFactory = containersFactory;
            _selection = selection;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _back = back;
        }

        public string Uid => "LongUnlock";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _uniqueContainerData = _data.Get(LockUid);
            _storage = CreateStorage(_uniqueContainerData);
            _view.Set(_storage);
            _selection.Register(_storage);
            Refresh();
        }

        private void Refresh()
        {
            _view.Refresh();
            RefreshStorage();
            // Stays true only if every cell holds at least its stack size. An empty storage counts
            // as done.
            var condDone = true;

            foreach (var cell in _storage.Cells)
            {
                if (!UICellForLock.IsDone(cell))
                {
                    condDone = false;
                    break;
                }
            }
            
            _view.SetButton(condDone);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _selection.Listen(Refresh);
            _selection.Filter(Filter);
            // Reloaded here as well as in Attach, so the texts follow the current LockUid.
            _uniqueContainerData = _data.Get(LockUid);

            var keysEn = _uniqueContainerData.Keys;
            // Header and button texts are upper-cased after localization. The description keeps
            // its case.
            var keysLoc = new LongUnlockData.TextKeys
            {
                Header = _localization.Get(keysEn.Header).ToUpper(),
                Description = _localization.Get(keysEn.Description),
                Button = _localization.Get(keysEn.Button).ToUpper()
            };
            
            _view.Listen(OnClick, keysLoc, OnInventoryClick, OnInventoryDrag, _uniqueContainerData.Picture);
            _selection.Deselect();
        }

        /// <summary>
        /// Decides whether a cell may go to the given slot of container. A missing or empty source
        /// cell is refused. A backpack slot accepts it when the slot is empty or holds the same
        /// thing. Moves within this storage are refused. A slot of this storage accepts only the
        /// thing object already placed there, compared by reference, so a slot takes only its
        /// required item. Everything else is refused.
        /// </summary>
        private bool Filter(Containers.Models.Cell cell, int index, CellContainer container)
        {
            var containerAnother = container.Storage.Uid; 
            var containerSelected = _selection != null && _selection.SelectedContainer != null
                ? _selection.SelectedContainer.Storage.Uid
                : "null";
        
            if (cell == null || cell.Quantity == 0) return false;
            if (containerAnother  == "Backpack")
            {
                if (container.Storage.Cells[index].Thing == null ||
                    container.Storage.Cells[index].Thing.Is(cell.Thing.Uid)) return true;
            }
            if (containerSelected  == _storage.Uid && containerSelected == containerAnother) return false;
            if (containerAnother == _storage.Uid) return container.Storage.Cells[index].Thing == cell.Thing;
            return false;
        }

        private void RefreshStorage()
        {
            var items = _uniqueContainerData.Items;
            // Runs on every refresh so each slot keeps its required thing and stack size.
            _storage = InitializeStorage(ref _storage, items);
        }

        private IStorage CreateStorage(LongUnlockData.LongUnlock data)
        {
     
            var items = data.Items;
            var count = items.Count;

            // The storage takes the data's Uid, which Filter compares with container Uids.
            var storage = _containersFactory.Container(data.Uid, count);
            storage = InitializeStorage(ref storage, items);

            return storage;
        }

        /// <summary>
        /// Walks items and cells by the same index, so the storage needs at least items.Count
        /// cells. An empty cell receives the required thing with zero values, while a filled cell
        /// keeps its contents. Either way its stack size becomes the required Count; for example,
        /// an entry with Count 3 makes that slot done at quantity 3.
        /// </summary>
        private IStorage InitializeStorage(ref IStorage storage, List<LongUnlockData.Item> items)
        {
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var cell = storage.Cells[i];
                if (cell.Thing == null)
                {
                    var uidItem = item.Uid;
                    var itemThing = _items.Get(uidItem);
                    cell.Set(itemThing, 0, 0);
                }

                cell.SetStackSize(item.Count);
            }

            return storage;
        }

        /// <summary>
        /// Pays the configured dublons, empties the storage, fires the back signal and opens the
        /// completion popup. The popup texts use keys built from the Uid rather than the Keys from
        /// the data; for example, Uid Chest1 gives LongUnlock.Header.Chest1 and
        /// LongUnlock.Description.Chest1.
        /// </summary>
        private void OnClick()
        {
            _dublonSignals.DublonAdd.Fire(_uniqueContainerData.Dublons, "LongUnlock");
            _storage.Clear(true);
            _back.Fire();
            _transitions.LongUnlockPopup.Fire(new LongUnlockDonePopupManager.LongUnlockDoneData(_localization.Get("LongUnlock.Header." + _uniqueContainerData.Uid),
                _localization.Get("LongUnlock.Description." +  _uniqueContainerData.Uid),
                _uniqueContainerData.Dublons));
        }

        private void OnInventoryClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnInventoryDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        /// <summary>
        /// Undoes the registrations made in Listen and clears the selection.
        /// </summary>
        public void Unlisten()
        {
            _selection.Unlisten(Refresh);
            _selection.Unfilter(Filter);
            _selection.Deselect();
            _view.Unlisten();
        }

        /// <summary>
        /// Holds the open signal for the completion popup, obtained from the WindowsController.
        /// </summary>
        public class Transitions
        {
            public OpenSignal<LongUnlockDonePopupManager, LongUnlockDonePopupManager.LongUnlockDoneData> LongUnlockPopup;
            public Transitions(WindowsController window)
            {
                LongUnlockPopup = window.Window<LongUnlockDonePopupManager, LongUnlockDonePopupManager.LongUnlockDoneData>();
            }
        }
    }
}
