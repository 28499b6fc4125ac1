/*
 * Routes item add, remove and purchase signals into the backpack and belt containers. A single add
 * tries the whole amount, then one unit at a time, and units that don't fit are buffered. Tick
 * opens the not-enough-space popup 0.05 s after the last buffered unit. A group add test-fits
 * every cell by putting and then removing it, and on failure either mails the items through the
 * shop manager or buffers them. Purchases put as much as fits and report the remainder through a
 * callback. Dublon entries become currency signals, and SuperBox entries are skipped in single and
 * group adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace.ModernShop;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Things.Models;
using UnityEngine;
using Zenject;
using Statistics.Signals;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Windows;

namespace Survival.Controllers
{
    public class InventoryObserver : ITickable
    {
        /// <summary>
        /// Holds the two popup-open signals obtained from the windows controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<NotEnoughSpacePopupManager, Action[]> NotEnoughSpace;
            public readonly OpenSignal<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue> PurchasePopup;
            public Transitions(Acme.Gui.Controllers.WindowsController window)
            {
                NotEnoughSpace = window.Window<NotEnoughSpacePopupManager, Action[]>();
                PurchasePopup = window.Window<PurchasePopupManager, PurchasePopupManager.PurchasePopupValue>();
            }
        }
        
        /// <summary>
        /// Request for OnAddItemGroup: ContainerId "Belt" selects the belt and any other value
        /// selects the backpack; Placement is the source reported with Dublons.
        /// </summary>
        public class Data
        {
            public string ContainerId = "Backpack";
            public Cell[] Cells;
            public Action OnSpaceEnough;
            public Action BufferedAction;
            public bool IfNotEnoughPlaceThenSendToMail;
            public string Placement = "Unknow";
        }

        /// <summary>
        /// Parallel lists where Items[i] pairs with Quantity[i]; Put keeps them aligned, and the
        /// second constructor stores the given lists themselves.
        /// </summary>
        public class ItemsExchange
        {
            public List<string> Items;
            public List<int> Quantity;

            public ItemsExchange()
            {
                Items = new List<string>();
                Quantity = new List<int>();
            }

            public ItemsExchange(List<string> items, List<int> quantity)
            {
                Items = items;
                Quantity = quantity;
            }

            public void Put(string item, int quantity)
            {
                Items.Add(item);
                Quantity.Add(quantity);
            }
        }

        private readonly StackContainer _backpack;
        private readonly StackContainer _belt;
        private readonly AddItemMessage _addMessage;
        private readonly AddItem _addItem;
        private readonly AddItemInsensibly _addItemInsensibly;
        private readonly AddItemAndEvent _addItemAndEvent;
        /// <summary>
        /// Seconds the buffer must stay unchanged before the popup opens.
        /// </summary>
        private float _timerPeriod = 0.05f;
        private readonly Transitions _transitions;
        private readonly ModernShopManager _modernShopManager;
        private readonly UINotEnoughSpacePopup _view;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly RemoveItem _removeItem;
        private readonly UnloadLevel _unloadLevel;
        private readonly AddItemGroup _addItemGroup;
        private readonly AddPurchasedItems _addPurchasedItems;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DublonSignals _dublonSignals;
        
        private bool _isTimer;
        private float _currentTimer;
        /// <summary>
        /// Taken from the latest group add and run after buffered items are put through the popup.
        /// </summary>
        private Action _bufferedAction;
        
        /// <summary>
        /// Units waiting for space, keyed by uid with accumulated counts.
        /// </summary>
        private readonly Dictionary<string, int> _bufferedItems = new Dictionary<string, int>();
        /// <summary>
        /// Items waiting to be mailed after a failed group add, keyed by uid.
        /// </summary>
        private Dictionary<string, int> _toMail = new Dictionary<string, int>();
        
        public InventoryObserver(
            [Inject(Id = "Backpack")] StackContainer backpack, 
            [Inject(Id = "Belt")] StackContainer belt, 
            AddItemMessage addMessage,
            AddItem addItem, 
            AddItemInsensibly addItemInsensibly, 
            AddItemAndEvent addItemAndEvent,
            UINotEnoughSpacePopup view, 
            AddBufferedItem addBufferedItem, 
            RemoveItem removeItem, 
            UnloadLevel unloadLevel, 
            AddItemGroup addItemGroup, 
            AddPurchasedItems addPurchasedItems, 
            StatisticsAdd statisticsAdd, 
            DublonSignals dublonSignals, 
            Transitions transitions, 
            ModernShopManager modernShopManager)
        {
            _backpack = backpack;
            _belt = belt;
            _addMessage = addMessage;
            _addItem = addItem;
            _addItemInsensibly = addItemInsensibly;
            _addItemAndEvent = addItemAndEvent;
            _transitions = transitions;
            _modernShopManager = modernShopManager;
            _view = view;
            _addBufferedItem = addBufferedItem;
            _removeItem = removeItem;
            _unloadLevel = unloadLevel;
            _addItemGroup = addItemGroup;
            _addPurchasedItems = addPurchasedItems;
            _statisticsAdd = statisticsAdd;
            _dublonSignals = dublonSignals;

            _addItem.Listen(OnAddItemSignal);
            _addItemInsensibly.Listen(OnAddItemInsensibly);
            _addItemAndEvent.Listen(OnAddItemAndEvent);
            _addItemGroup.Listen(OnAddItemGroup);
            _unloadLevel.Listen(OnUnloadLevel);
            _addBufferedItem.Listen(OnAddBufferedItems);
            _removeItem.Listen(OnRemoveItem);
            _addPurchasedItems.Listen(OnAddPurchasedItems);
        }

        /// <summary>
        /// Tries the backpack first and turns to the belt for the full amount only when the
        /// backpack's Remove returns false.
        /// </summary>
        private void OnRemoveItem(string item, int amount)
        {
            ThingType itemType = new ThingType(item);
            if (!_backpack.Remove(itemType, amount))
            {
                _belt.Remove(itemType, amount);
            }
        }

        /// <summary>
        /// Counts fully empty backpack cells only, not room left in partial stacks. For example,
        /// need 3 with 2 empty cells returns false and opens the popup with a no-op action.
        /// </summary>
        public bool BackpackEnoughSpaceCountIs(int need)
        {
            var free = 0;
            foreach (var cell in _backpack.Storage.Cells)
            {
                if (cell.IsEmpty())
                {
                    free++;
                }
            }

            var hasEnough = need <= free;
            if (!hasEnough)
            {
                _transitions.NotEnoughSpace.Fire(() => { });
            }
            return hasEnough;
        }

        private void OnAddItemInsensibly(string item, int quantity)
        {
            OnAddItem(item, quantity, true);
        }

        /// <summary>
        /// backEvent runs right after the add, even if some units were buffered; a null backEvent
        /// throws.
        /// </summary>
        private void OnAddItemAndEvent(string item, int quantity, Action backEvent)
        {
            OnAddItem(item, quantity);
            backEvent.Invoke();
        }

        private void OnAddItemSignal(string item, int quantity)
        {
            OnAddItem(item, quantity);
        }

        /// <summary>
        /// The timer is armed and restarted by AddItemToBuffered, so the popup opens once per quiet
        /// period.
        /// </summary>
        public void Tick()
        {
            if (_isTimer)
            {
                _currentTimer += Time.deltaTime;
                if (_currentTimer >= _timerPeriod)
                {
                    // Gives the popup AddBufferedItems and ClearList as its actions.
                    _transitions.NotEnoughSpace.Fire(AddBufferedItems, ClearList);
                    _currentTimer = 0f;
                    _isTimer = false;
                }
            }
        }

        /// <summary>
        /// The buffer is copied and cleared before re-adding, because OnAddItem can buffer into the
        /// same dictionary again, which would break the enumeration.
        /// </summary>
        private void OnAddBufferedItems()
        {
            if (_bufferedItems.Count == 0)
            {
                return;
            }
            var newOne = new Dictionary<string, int>(_bufferedItems);
            ClearList();
            foreach (var valuePair in newOne)
            {
                OnAddItem(valuePair.Key, valuePair.Value);
            }
        }

        /// <summary>
        /// Unsubscribes the signal handlers, this one included, so they stop firing once the level
        /// unloads.
        /// </summary>
        private void OnUnloadLevel()
        {
            _unloadLevel.Unlisten(OnUnloadLevel);
            _addBufferedItem.Unlisten(OnAddBufferedItems);
            _addItemGroup.Unlisten(OnAddItemGroup);
            _addItem.Unlisten(OnAddItemSignal);
            _addItemInsensibly.Unlisten(OnAddItemInsensibly);
            _removeItem.Unlisten(OnRemoveItem);
            _addPurchasedItems.Unlisten(OnAddPurchasedItems);
        }

        /// <summary>
        /// Puts every buffered entry into the backpack in full, then removes the keys in a second
        /// pass, since a Dictionary can't change while it is enumerated.
        /// </summary>
        private void AddBufferedItems()
        {
            var toRemove = new List<string>();
            foreach (var pair in _bufferedItems)
            {
                _backpack.Put(new ThingType(pair.Key), pair.Value);
                toRemove.Add(pair.Key);
            }
            foreach (var uid in toRemove)
            {
                _bufferedItems.Remove(uid);
            }
            _bufferedAction?.Invoke();
        }

        /// <summary>
        /// Same two-pass transfer as AddBufferedItems, but for the mail dictionary and with no
        /// follow-up action.
        /// </summary>
        private void AddMailtems()
        {
            var toRemove = new List<string>();
            foreach (var pair in _toMail)
            {
                _backpack.Put(new ThingType(pair.Key), pair.Value);
                toRemove.Add(pair.Key);
            }
            foreach (var uid in toRemove)
            {
                _toMail.Remove(uid);
            }
        }

        private void ClearList()
        {
            _bufferedItems.Clear();
        }
        
        /// <summary>
        /// For each item: Dublons go to the currency signal with source "shop". An item that fits
        /// fully is put with a message. Otherwise the part that fits is put and the rest is
        /// collected. For example, 10 ordered with 6 fitting puts 6 and reports 4. notFitData is
        /// always called, possibly with empty lists.
        /// </summary>
        private void OnAddPurchasedItems(ItemsExchange data, Action<ItemsExchange> notFitData)
        {
            var items = data.Items;
            var quantity = data.Quantity;
            var notFit = new ItemsExchange();
            for (var i = 0; i < items.Count; i++)
            {
                if (items[i] == "Dublon")
                {
                    _dublonSignals.DublonAdd.Fire(quantity[i], "shop");
                    continue;
                }
                var itemType = new ThingType(items[i]);
                var fitAmount = _backpack.GetFitAmount(itemType, quantity[i]);
                if (fitAmount == quantity[i])
                {
                    _backpack.Put(itemType, quantity[i]);
                    _addMessage.Fire(itemType, quantity[i]);
                    continue;
                }
                var ofNotFit = quantity[i] - fitAmount;
                notFit.Put(items[i], ofNotFit);
                if (fitAmount > 0)
                {
                    _backpack.Put(itemType, fitAmount);
                    _addMessage.Fire(itemType, fitAmount);
                }
            }
            notFitData.Invoke(notFit);
        }
        
        /// <summary>
        /// Trial pass: each cell is checked and then put, so later cells see the space already
        /// used. The loop stops at the first cell that doesn't fit. Dublons are fired during this
        /// pass, and SuperBox cells are ignored.
        /// </summary>
        private void OnAddItemGroup(Data data)
        {
            _bufferedAction = data.BufferedAction;
            var isEnoughSpace = true;
            var toRemove = new List<Cell>();
            var container = data.ContainerId == "Belt" ? _belt : _backpack;
            foreach (var cell in data.Cells)
            {
                if (cell.Thing.Uid.Uid == "SuperBox")
                {
                    continue;
                }
                if (cell.Thing.Uid.Uid == "Dublon")
                {
                    _dublonSignals.DublonAdd.Fire(cell.Quantity, data.Placement);
                    continue;
                }
                if (!container.IsEnoughSpace(cell.Thing.Uid, cell.Quantity))
                {
                    isEnoughSpace = false;
                    break;
                }
                container.Put(cell.Thing.Uid, cell.Quantity);
                toRemove.Add(cell);
            }
            // Every trial put is undone, whether or not the whole group fit.
            foreach (var cell in toRemove)
            {
                container.Remove(cell.Thing.Uid, cell.Quantity);
            }
            // On failure, every cell in data.Cells goes to mail or to the buffer, not just the
            // ones that failed.
            if (!isEnoughSpace)
            {
                if (data.IfNotEnoughPlaceThenSendToMail)
                {
                    foreach (var cell in data.Cells)
                    {
                        AddItemToMail(cell.Thing.Uid.Uid, cell.Quantity);
                    }
                    // More than one distinct item is mailed immediately; zero or one instead opens
                    // the popup with AddMailtems and ToMail as its actions.
                    if (_toMail.Count > 1)
                    {
                        ToMail();
                        _toMail.Clear();
                    }
                    else
                    {
                        _transitions.NotEnoughSpace.Fire(AddMailtems, ToMail);
                    }
                }
                else
                {
                    // Buffering arms the timer, so Tick later opens the not-enough-space popup.
                    foreach (var cell in data.Cells)
                    {
                        AddItemToBuffered(cell.Thing.Uid.Uid, cell.Quantity);
                    }
                }
                return;
            }
            // Everything fit, so the cells are put for real and announced; OnSpaceEnough must not
            // be null here.
            foreach (var cell in toRemove)
            {
                container.Put(cell.Thing.Uid, cell.Quantity);
                _addMessage.Fire(cell.Thing.Uid, cell.Quantity);
            }
            data.OnSpaceEnough.Invoke();
        }

        /// <summary>
        /// Keys and Values of a Dictionary enumerate in matching order, so the two lists stay
        /// paired. The items are then passed to the shop manager and a purchase popup is shown.
        /// </summary>
        private void ToMail()
        {
            if (_toMail.Count == 0)
            {
                return;
            }
            var forService = new ItemsExchange(_toMail.Keys.ToList(), _toMail.Values.ToList()); 
            _modernShopManager.AddItems(forService);
            var val = new PurchasePopupManager.PurchasePopupValue(
                isMoney: false,
                isBigIcon: true,
                icon: "lootbox_02",
                isSuperbox: false
            );
            _transitions.PurchasePopup.Fire(val);
        }

        /// <summary>
        /// Statistics are recorded before the space check, so buffered units are counted too. For
        /// example, count 5 with room for 3 fails the bulk check; the unit loop then puts 3 (three
        /// messages of 1 each) and buffers 2 under this uid. insensibly suppresses only the
        /// messages.
        /// </summary>
        private void OnAddItem(string uid, int count, bool insensibly = false)
        {
            var itemType = new ThingType(uid);
            if (itemType.Uid == "SuperBox")
            {
                return;
            }
            if (itemType.Uid == "Dublon")
            {
                _dublonSignals.DublonAdd.Fire(count, "in_drop");
                if (!insensibly)
                {
                    _addMessage.Fire(itemType, count);
                }
                return;
            }
            _statisticsAdd.Fire($"item.add.{uid}", count);
            if (_backpack.IsEnoughSpace(itemType, count))
            {
                _backpack.Put(itemType, count);
                if (!insensibly)
                {
                    _addMessage.Fire(itemType, count);
                }
                return;
            }
            for (var i = count; i > 0; i--)
            {
                if (_backpack.Put(itemType, 1))
                {
                    if (!insensibly)
                    {
                        _addMessage.Fire(itemType, 1);
                    }
                    continue;
                }
                AddItemToBuffered(uid);
            }
        }

        /// <summary>
        /// Each call restarts the timer, so the popup waits for a 0.05 s gap after the last
        /// buffered unit.
        /// </summary>
        private void AddItemToBuffered(string uid, int count = 1)
        {
            _isTimer = true;
            _currentTimer = 0;
            if (_bufferedItems.ContainsKey(uid))
            {
                _bufferedItems[uid] += count;
                return;
            }
            _bufferedItems.Add(uid, count);
        }

        /// <summary>
        /// Accumulates counts per uid, with no timer involved.
        /// </summary>
        private void AddItemToMail(string uid, int count = 1)
        {
            if (_toMail.ContainsKey(uid))
            {
                _toMail[uid] += count;
                return;
            }
            _toMail.Add(uid, count);
        }
    }
}
