/*
 * Runs the main-box opening window for a Container that Open supplies, so Open must precede Show.
 * The "MainBox" box setting gives one cost per prize slot, and CreateWindow builds one PrizeItem
 * per cost from the container's ItemsToDrop cells, keeping each cell's index. How an open proceeds
 * depends on the cost: 0 plays a video, -1 opens free, and any other value charges dublons. A
 * random remaining prize is then offered to the inventory. When there is space, the step counter
 * advances, the container cell is set to null and the prize window opens. Once every slot is
 * taken, closing removes and destroys the drop container.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Advertising.Enums;
using Boxes;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using DropContainers.Models;
using Installers;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class MainBoxOpenManager : AbstractWindowManager, IOpen<Container>
    {
        private readonly UIMainBoxOpenView _view;

        private readonly AdvertiseShow _advertise;

        private readonly Transitions _transitions;

        private readonly DublonSignals _dublonSignals;

        private readonly BoxSetting _setting;

        private readonly AddItemGroup _addItems;

        private readonly DestroyDropContainer _destroyDropContainer;

        private readonly RemoveDropContainer _removeDropContainer;

        private readonly StatisticsInc _statisticsInc;

        private readonly InventoryObserver _inventoryObserver;

        /// <summary>
        /// Number of prizes taken so far; it indexes Costs for the next open and equals
        /// Costs.Length once the box is empty.
        /// </summary>
        private int _stepOpenPrize;

        /// <summary>
        /// The remaining prizes. Removal shifts positions in this list, while PrizeItem.Index keeps
        /// the original cell index in the container.
        /// </summary>
        private List<PrizeItem> _prizeItems;

        private Container _container;

        /// <summary>
        /// Guards ListenWindow and UnlistenWindow so the view's callbacks are bound at most once.
        /// </summary>
        private bool _isListen;

        public class Transitions
        {
            public readonly OnBack Back;
            public readonly OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> OpenPrize;

            public
                Transitions(WindowsController window, OnBack onBack)
            {
                Back = onBack;
                OpenPrize = window.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            }
        }

        public MainBoxOpenManager(
            UIMainBoxOpenView view,
            AdvertiseShow advertise,
            Transitions transitions,
            DublonSignals dublonSignals,
            BoxSettings settings,
            AddItemGroup addItems,
            DestroyDropContainer destroyDropContainer,
            RemoveDropContainer removeDropContainer,
            StatisticsInc statisticsInc,
             InventoryObserver inventoryObserver
        )
            : base(view)
        {
            _view = view;
            _advertise = advertise;
            _transitions = transitions;
            _dublonSignals = dublonSignals;
            _addItems = addItems;
            _destroyDropContainer = destroyDropContainer;
            _removeDropContainer = removeDropContainer;
            _statisticsInc = statisticsInc;
            _inventoryObserver = inventoryObserver;
            _setting = settings.Get("MainBox");
            Debug.Log("Survival.Windows----MainBoxOpenManager=========>   " + _view.name);
        }

        public override void Show()
        {
            Debug.Log("Survival.Windows----MainBoxOpenManager=========>   " + _view.name);

            base.Show();
            // The window is built before ListenWindow, which calls ShowButtons against the step
            // counter that CreateWindow may have just reset.
            CreateWindow();
            ListenWindow();
        }

        public override void Listen()
        {

        }

        private void ShowButtons()
        {
            // Once every slot has been taken, the open button stays hidden.
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _view.ShowOpenButton(false);
                return;
            }

            // The coin flag is false only for a cost of 0, the video-opened slot.
            _view.SetCoinsButton(_setting.Costs[_stepOpenPrize] != 0, _setting.Costs[_stepOpenPrize]);

             // When the current cost is 0, the open button is hidden and the method stops here.
             if (_setting.Costs[_stepOpenPrize] == 0 && _setting.Costs[_stepOpenPrize] == 0)
            {
                _view.ShowOpenButton(false);
                return;
            }
            _view.ShowOpenButton(true);
            
        }

        private void CreateWindow()
        {
            // The list is rebuilt on the first Show or for a container that has no taken cells. A
            // container opened part-way keeps its existing list and step.
            if (_prizeItems == null || IsNewContainer())
            {
                _stepOpenPrize = 0;
                _prizeItems = new List<PrizeItem>();
                _view.ClearPrizes();
                for (int i = 0; i < _setting.Costs.Length; i++)
                {
                    _prizeItems.Add(CreateItem(i));
                }

                ShowButtons();
            }
        }

        /// <summary>
        /// Returns false as soon as any cell is null, meaning a prize was already taken from this
        /// container. An empty cell array yields true.
        /// </summary>
        private bool IsNewContainer()
        {
            foreach (var cell in _container.ItemsToDrop.Cells)
            {
                if (cell == null)
                {
                    return false;
                }
            }

            return true;
        }

        private PrizeItem CreateItem(int index)
        {
            // Cells are read by slot index, so the container must hold at least as many non-null
            // cells as there are costs when the window is built.
            var item = _container.ItemsToDrop.Cells[index].Thing;
            var count = _container.ItemsToDrop.Cells[index].Quantity;
            _view.AddPrizeForShow(item, count);
            return new PrizeItem(item, count) { Index = index };
        }

        private void OnClose()
        {
            // The drop container is removed and destroyed only after all prizes are taken; an
            // earlier close leaves it in place.
            if (_stepOpenPrize >= _setting.Costs.Length)
            {
                _removeDropContainer.Fire();
                _destroyDropContainer.Fire();
            }
            _transitions.Back.Fire();
        }

        public void ListenWindow()
        {
            if (_isListen)
            {
                return;
            }
            _view.ListenWindow(OnClose, OnVideo);
            ShowButtons();
            _isListen = true;
        }

        public void UnlistenWindow()
        {
            if (!_isListen)
            {
                return;
            }
            _view.UnlistenWindow();
            _isListen = false;
        }

        private void OnVideo()
        {
            // Nothing happens unless the inventory observer reports room for one more item.
            if (!_inventoryObserver.BackpackEnoughSpaceCountIs(1)) return;
            if (_setting.Costs[_stepOpenPrize] == 0)
            {
                // For a cost of 0, a video is shown under "box", and OnOpen receives its result.
                _advertise.ShowVideo("box", OnOpen, null);
                return;
            }
             // A cost of -1 opens the box for free.
             if (_setting.Costs[_stepOpenPrize] == -1)
            {
                OnOpen(Result.Success);
                return;
            }
            
            // For any other cost, dublons are charged and OnOpen runs through the callback with a
            // success result.
            _dublonSignals.DublonSubtract.Fire(_setting.Costs[_stepOpenPrize], () => OnOpen(Result.Success), null, "open_mainbox");
            ShowButtons();
        }

        private void OnOpen(Result result)
        {
            // A result other than success leaves the box unchanged.
            if (result != Result.Success) return;
            ShowButtons();
            if (_stepOpenPrize == 0)
            {
                // Only the first open of a container increments the loot statistic, keyed by the
                // container uid.
                _statisticsInc.Fire("player.loot." + _container.Uid);
            }

            int index = GetIndexPrize();
            // Both the item and its list index are captured for the space callback.
            var itemForGive=_prizeItems[index];
            var cell = new Cell();
            cell.Put(itemForGive.Item,itemForGive.Count);
            InventoryObserver.Data data = new InventoryObserver.Data
            {
                Cells = new[] { cell },
                OnSpaceEnough = () => OnSpaceEnough(itemForGive, index),
                Placement = "MainBox"
            };
            
            _addItems.Fire(data);
        }

        private void OnSpaceEnough(PrizeItem itemForGive, int index)
        {
            // The step advances only after the inventory accepts the prize.
            _stepOpenPrize++;
            _prizeItems.Remove(itemForGive);
            // Setting the original cell to null makes IsNewContainer return false for this
            // container, which keeps a reopened box from being rebuilt.
            _container.ItemsToDrop.Cells[itemForGive.Index] = null;
            // The view removes the prize at the same list index, so the view and _prizeItems stay
            // aligned because both were filled in the same order.
            _view.RemovePrize(index);
            // Example: with three costs, the first and second takes open the prize window. After
            // the third, the step is 3, so only the open button is hidden.
            if (_stepOpenPrize < _setting.Costs.Length)
            {
                var prize = new MainBoxPrizeOpenManager.PrizeForMainBox(_stepOpenPrize, itemForGive.Item,
                    itemForGive.Count, () => { _transitions.Back.Fire(); });
                _transitions.OpenPrize.Fire(prize);
            }
            else
            {
                _view.ShowOpenButton(false);
            }

            ShowButtons();
        }

        private int GetIndexPrize()
        {
            int index = Random.Range(0, _prizeItems.Count);
            // Only on the second open, with a ProbalityMainPrize percent chance, is the last
            // remaining item forced. Example: at 30, Range(0, 100) yields 0 to 99, and values
            // under 30 force it.
            if (_stepOpenPrize == 1 && Random.Range(0, 100) < _container.ProbalityMainPrize)
            {
                index = _prizeItems.Count - 1;
            }

            return index;
        }

        public void Open(Container value)
        {
            _container = value;
        }

        private class PrizeItem
        {
            public Item Item;

            public int Count;

            public int Index;

            public PrizeItem(Item item, int count)
            {
                Item = item;
                Count = count;
            }
        }
    }
}
