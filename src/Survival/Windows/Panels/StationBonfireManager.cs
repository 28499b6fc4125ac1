/*
 * Runs the bonfire station panel for the station that was current when the panel was attached.
 * Attach captures the instance and builds its slot state. Listen installs a selection filter and a
 * refresh handler, registers the input storage and tells the inventory which items the recipes
 * consume; Unlisten undoes these steps. The item in input cell 0 picks the recipe, and Cook moves
 * that recipe's amount into the first empty slot, backed by a ProcessesManager process. Slot
 * timers, costs and ready items refresh at most once a second from Step, and directly after
 * actions that change them.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using Plugins.Extensions.Acme.Utils;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIPanels;
using Survival.Widgets;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    // The bonfire (a backpack panel): an item put into its input cell picks the recipe that cooks it; Cook starts
    // the dish in a free slot (a process of ProcessesManager); a ready dish is taken into the inventory. Slots are
    // bought for dublons (the first one for a video) and a dish is hastened for dublons.
    public class StationBonfireManager : IBackpack, IStepable
    {
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        private readonly UIStationBonfirePanel _view;
        private readonly SelectionManager _selection;
        private readonly StationManager _stations;
        private readonly StackContainer _container;
        private readonly DragInventoryManagerExtendable _inventory;
        private readonly UIDragItem _dragItem;
        private readonly LocalizationManager _localization;
        private readonly ProcessesManager _processes;
        private readonly DublonSignals _dublons;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly Transitions _transitions;

        /// <summary>
        /// Set in Attach; Listen and every handler read it, so Attach must run before Listen.
        /// </summary>
        private StationInstance _instance;
        private StationSlots _slots;
        /// <summary>
        /// The recipe found for the input cell when Refresh last ran. Listen resets it together
        /// with the view's ResetRecipe, so both start from no recipe.
        /// </summary>
        private StationRecipe _recipe;
        private bool _listen;
        /// <summary>
        /// The realtimeSinceStartup of the last refresh from Step; real time keeps the one-second
        /// rate independent of the time scale.
        /// </summary>
        private float _lastTime;

        public StationBonfireManager(UIStationBonfirePanel view, SelectionManager selection, StationManager stations,
            StackContainer container, DragInventoryManagerExtendable inventory, UIDragItem dragItem,
            LocalizationManager localization, ProcessesManager processes, DublonSignals dublons,
            AdvertiseShow advertise, StatisticsAdd statisticsAdd, Transitions transitions)
        {
            _view = view;
            _selection = selection;
            _stations = stations;
            _container = container;
            _inventory = inventory;
            _dragItem = dragItem;
            _localization = localization;
            _processes = processes;
            _dublons = dublons;
            _advertise = advertise;
            _statisticsAdd = statisticsAdd;
            _transitions = transitions;
        }

        public string Uid => "StationBonfire";

        public bool IsPaused => !_listen;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stations.Current;
            _slots = new StationSlots(_instance);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _listen = true;
            _recipe = null;
            _selection.Filter(Filter);
            _selection.Listen(Refresh);
            _selection.Register(_instance.StorageInput);

            var name = _localization.Get("Station." + Uid, _instance.Name);
            _view.Listen(name, OnCollect, _dragItem, OnBack, OnCook, OnBuy, OnSpeedUp, OnFirstBuy, OnDrop);
            _view.ContainerListen(OnClick, OnDrag, _instance.StorageInput);
            _view.ContainerListen(null, null, _instance.StorageOutput);
            // Only the first consumed item of each recipe is offered; recipes whose first item is
            // null are left out.
            _inventory.SetAvailableItems(_instance.Recipes.Select(x => x.Consume[0].Item).Where(x => x != null).ToArray());

            _view.ResetRecipe();
            _selection.Refresh();
            Refresh();
            RefreshSlots();
        }

        public void Unlisten()
        {
            _listen = false;
            _selection.Unfilter(Filter);
            _selection.Unlisten(Refresh);
            _selection.Unregister(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageInput);
            _view.ContainerUnlisten(_instance.StorageOutput);
            _view.Unlisten();
        }

        public void Step()
        {
            // For example, after a refresh at 10.0 s, Steps at 10.2 and 10.9 do nothing, while a
            // Step at 11.0 refreshes and becomes the new mark.
            if (Time.realtimeSinceStartup - _lastTime < 1f)
            {
                return;
            }

            _lastTime = Time.realtimeSinceStartup;
            RefreshSlots();
        }

        private StationRecipe Find(Item item)
        {
            // Matches only on the uid of the first consumed thing; when several recipes share it,
            // the first one wins.
            return item == null ? null : _instance.Recipes.FirstOrDefault(x => x.Consume[0].Thing.Uid == item.Uid.Uid);
        }

        // Only what the bonfire can cook goes into its input cell.
        private bool Filter(Cell selected, int index, CellContainer storage)
        {
            // Anything not aimed at this station's input cell, or any empty selection, is let
            // through; only items going into that cell are checked.
            if (storage == null || storage.Storage.Uid != _instance.StorageInput.Uid || selected == null || selected.Thing == null)
            {
                return true;
            }

            return Find(selected.Thing) != null;
        }

        private void Refresh()
        {
            _view.Refresh(_instance.StorageInput);
            _view.Refresh(_instance.StorageOutput);
            // Only cell 0 of the input storage chooses the recipe.
            var recipe = Find(_instance.StorageInput.Cells[0].Thing);
            // When the recipe is unchanged, only the cells are redrawn and the recipe section
            // stays as it is.
            if (recipe == _recipe)
            {
                return;
            }

            _recipe = recipe;
            if (recipe == null)
            {
                _view.ResetRecipe();
            }
            else
            {
                _view.SetRecipe(recipe);
            }

            _view.UpdateInteractable(recipe);
        }

        private void RefreshSlots()
        {
            var take = _localization.Get("Buttons", "Take");
            for (var i = 0; i < _slots.Count; i++)
            {
                var state = _slots.State(i);
                var cell = _slots.Output(i);
                _view.RefreshSlot(i, state);
                // A locked slot shows no item, even if its output cell holds one.
                if (cell.Thing != null && state != StationSlots.Locked)
                {
                    _view.SetItem(i, cell.Thing, cell.Quantity, take);
                }
                else
                {
                    _view.ResetItem(i);
                }

                if (state == StationSlots.InProgress)
                {
                    var remaining = _slots.Remaining(i);
                    // The timer shows the remaining time cut to whole seconds (12.7 shows 12),
                    // while the speed-up cost is computed from the uncut value.
                    _view.SetTimer(i, (int)remaining);
                    _view.SetCostSpeedUp(i, Cost.GetInt(remaining));
                }

                _view.SetBlink(i, state == StationSlots.Ready);
            }

            // -1 means no slot is for sale, and the buy cost in the view stays as last set.
            if (_slots.FirstForSale(out var cost) != -1)
            {
                _view.SetCostBuyCells(cost, _slots.IsFirstBuy());
            }
        }


        private void OnClick(int index, IStorage storage)
        {
            _selection.OnClick(index, storage);
        }

        private void OnDrag(int index, IStorage storage)
        {
            _selection.OnDrag(index, storage);
        }

        // An item of the inventory dropped on the bonfire goes into its input cell.
        private void OnDrop()
        {
            // A drop anywhere on the panel is handled as a drag onto input cell 0.
            _selection.OnDrag(0, _instance.StorageInput);
        }

        private void OnCook()
        {
            var input = _instance.StorageInput.Cells[0];
            // Cooking needs a recipe and at least its first consumed amount in the input cell;
            // otherwise the press does nothing.
            if (_recipe == null || input.Quantity < _recipe.Consume[0].Amount)
            {
                return;
            }

            var slot = _slots.FirstEmpty();
            if (slot == -1)
            {
                _transitions.Alert.Fire("IsCooking");
                return;
            }

            // The process is started before any item is removed, so a refused process leaves the
            // input as it was.
            if (!_processes.StartProcess(_recipe.Duration))
            {
                return;
            }

            input.Remove(_recipe.Consume[0].Amount);
            _slots.Start(slot, _recipe, _recipe.Duration);
            // Fire is called on the input storage by hand, because the cell was changed directly.
            _instance.StorageInput.Fire();
            _selection.Refresh();
            Refresh();
            RefreshSlots();
        }

        // Gives the cooked dish of the slot to the inventory.
        private void OnCollect(int index)
        {
            // When Collect returns false, nothing is refreshed.
            if (!_slots.Collect(index, _container, _statisticsAdd, _transitions.Alert))
            {
                return;
            }

            _selection.Refresh();
            RefreshSlots();
        }

        // The item waiting in the input cell goes back to the inventory.
        private void OnBack()
        {
            var input = _instance.StorageInput.Cells[0];
            // The item goes back only if all of it fits; otherwise it stays in the cell, and the
            // refreshes below still run.
            if (input.Thing != null && _container.IsEnoughSpace(input.Thing.Uid, input.Quantity))
            {
                _container.Put(input.Thing.Uid, input.Quantity);
                input.Reset();
                _instance.StorageInput.Fire();
            }

            _selection.Refresh();
            Refresh();
        }

        private void OnSpeedUp(int index)
        {
            var remaining = _slots.Remaining(index);
            // Only a slot that is still in progress can be hastened; the price comes from the
            // remaining time at the moment of the press.
            if (_slots.State(index) != StationSlots.InProgress)
            {
                return;
            }

            // Finish is passed as the success callback of the dublon charge, and no failure
            // callback is given.
            _dublons.DublonSubtract.Fire(Cost.GetInt(remaining), () => Finish(index), null, "speedup." + _instance.Name);
        }

        private void Finish(int index)
        {
            // Remaining time is read again when the charge succeeds, so the removed process and
            // the hastened slot match the time left at that moment.
            var remaining = _slots.Remaining(index);
            // The matching process is removed by its time, because OnCook starts processes with a
            // duration only.
            _processes.RemoveProcessByTime(remaining);
            _slots.Hasten(index, remaining);
            RefreshSlots();
        }

        private void OnBuy(int index)
        {
            // The purchase is handed to the slots, with RefreshSlots passed as the callback; the
            // first-slot purchase below does the same through a video.
            _slots.Buy(index, _dublons, RefreshSlots);
        }

        private void OnFirstBuy(int index)
        {
            _slots.BuyForVideo(index, _advertise, RefreshSlots);
        }
    }
}
