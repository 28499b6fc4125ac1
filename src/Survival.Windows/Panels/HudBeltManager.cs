/*
 * Drives the HUD belt bar: a row of storage cells from which one item can be selected, with
 * building items starting placement. The constructor binds the view to the belt storage and
 * subscribes to swimming, building-reset, hide-belt and unload signals; unload removes those four
 * again. Listen and Unlisten, guarded by a flag, attach and detach storage-change and cell-click
 * handlers. Hiding the bar calls Unlisten and showing it calls Listen. While not swimming, Listen
 * also restores the selection, preferring an item queued by OnBelt(Item) over the last selected
 * index.
 */
using System;
using Acme.Gui.Interfaces;
using Containers.Controllers;
using Construct.Model;
using LoadLevelManager.Signals;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudBeltManager : IHud, IPanel
    {
        private readonly UIHudBeltPanel _view;
        private readonly CellContainer _belt;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Signals.Swimming _onSwimming;
        private readonly Survival.Signals.ResetBuilding _onResetBuilding;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly UnloadLevel _unloadLevel;

        private bool _isSwim;
        /// <summary>
        /// Index of the selected belt cell; -1 means no selection, and it starts at 0.
        /// </summary>
        private int _itemSelected;
        private bool _initialized;

        /// <summary>
        /// Item queued by OnBelt(Item) for selection on the next Listen that runs while not
        /// swimming.
        /// </summary>
        private Item _needSelect;
        /// <summary>
        /// Set while the storage and view handlers are attached, so repeated Listen or Unlisten
        /// calls do nothing.
        /// </summary>
        private bool _listen;

        public HudBeltManager(UIHudBeltPanel view, CellContainer belt,
            HideBeltBar onHideBeltBar, Signals.Swimming onSwimming, Survival.Signals.ResetBuilding onResetBuilding,
            FindConstructionPlace findConstructionPlace, UnloadLevel unloadLevel)
        {
            _view = view;
            _belt = belt;
            _onHideBeltBar = onHideBeltBar;
            _onSwimming = onSwimming;
            _onResetBuilding = onResetBuilding;
            _findConstructionPlace = findConstructionPlace;
            _unloadLevel = unloadLevel;
            _view.Initialize(_belt.Storage);
            _onSwimming.Listen(OnSwim);
            _onResetBuilding.Listen(Refresh);
            _onHideBeltBar.Listen(OnHideBeltBar);
            _unloadLevel.Listen(OnUnloadLevel);
            Debug.Log("Survival.Windows.Panels----HudBeltManager=======>  " + _view.name);
        }

        public string Uid => "Belt";

        /// <summary>
        /// Only the constructor's subscriptions are removed; storage and view handlers stay until
        /// Unlisten.
        /// </summary>
        private void OnUnloadLevel()
        {
            _onHideBeltBar.Unlisten(OnHideBeltBar);
            _unloadLevel.Unlisten(OnUnloadLevel);
            _onResetBuilding.Unlisten(Refresh);
            _onSwimming.Unlisten(OnSwim);
        }


        private void OnSwim(bool cond)
        {
            _isSwim = cond;
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_listen)
                return;
            _listen = true;

            _belt.Storage.Listen(Refresh);
            _view.Listen(OnBelt);

            // While swimming, handlers are attached but the bar is neither shown nor given a
            // selection.
            if (_isSwim) return;

            _view.OnHideBeltBar(false);

            if (_needSelect == null)
                OnBelt(_itemSelected);
            else
            {
                // If the queued item is no longer on the belt, ItemIndexOf returns -1, which
                // OnBelt treats as a deselection.
                OnBelt(ItemIndexOf(_needSelect));
                _needSelect = null;
            }

            Refresh();
        }

        public void Unlisten()
        {
            if (!_listen)
                return;
            _listen = false;

            _belt.Storage.Unlisten(Refresh);
            _view.Unlisten();
        }

        private void OnHideBeltBar(bool obj)
        {
            // Unlisten or Listen runs before the view is told, so showing the bar also restores
            // the selection first.
            if (obj)
                Unlisten();
            else
                Listen();
            _view.OnHideBeltBar(obj);
        }

        private void Refresh()
        {
            Debug.Log("Survival.Windows.Panels----HudBeltManager.Refresh=======>  " + _view.name);
            _view.Refresh();
        }

        private void OnBelt(int index)
        {
            Debug.Log("Survival.Windows.Panels----HudBeltManager.OnBelt=======>  " + _view.name);
            // Clicking a filled cell, or passing -1, stores the index as the new selection.
            if (index == -1 || _belt.Storage.Cells[index].Thing != null)
            {
                _itemSelected = index;
                Select(index);
                return;
            }

            // An empty cell with nothing selected before is passed to Select without being stored.
            if (_itemSelected == -1)
            {
                Select(index);
                return;
            }

            var cell = _belt.Storage.Cells[_itemSelected];
            // The previous selection has since been emptied, so the first filled cell is chosen
            // instead. For example, with cells [empty, axe, empty] and cell 0 previously selected,
            // clicking cell 2 selects cell 1. If every cell is empty, nothing changes.
            if (cell.Thing == null)
            {
                int i = 0;
                foreach (var c in _belt.Storage.Cells)
                {
                    if (c.Thing != null)
                    {
                        _itemSelected = i;
                        Select(i);
                        return;
                    }

                    i++;
                }

                return;
            }

            // With a filled previous cell, an empty click only passes through to Select when that
            // cell holds a Build thing; otherwise it is just logged.
            if (cell.Thing.Kind != ThingClass.Build)
            {
                Debug.Log("[HudBeltManager] OnBelt");
            }
            else
            {
                Select(index);
            }
        }

        /// <summary>
        /// Clears the belt's selection before selecting again, then fires FindConstructionPlace
        /// with the uid of a Build thing in the chosen cell.
        /// </summary>
        private void Select(int index)
        {
            index = 0;
            _belt.Deselect();
            _belt.Select(index);
            if (index == -1)
                return;

            var item = _belt.Storage.Cells[index].Thing;
            if (item != null && item.Kind == ThingClass.Build)
                _findConstructionPlace.Fire(item.Uid.Uid);
        }


        public string GetSelectedItem()
        {
            Debug.Log("Survival.Windows.Panels----HudBeltManager.GetSelectedItem=======>  " + _view.name);
            // Returns an empty string for no selection, an index past the cells, or an empty cell.
            if (_itemSelected == -1 || _itemSelected >= _belt.Storage.Cells.Length)
                return string.Empty;

            var item = _belt.Storage.Cells[_itemSelected].Thing;
            if (item == null)
                return string.Empty;

            return item.Uid.Uid;
        }

        public void PressSelected()
        {
            if (_itemSelected == -1)
                return;
            _view.PressCellButton(_itemSelected);
        }

        public bool PressOnItem(string item)
        {
            return _view.PressCellButton(item);
        }

        public Survival.Weapon.Models.WeaponModel PressCellWeapon()
        {
            return _view.PressCellWeapon();
        }

        /// <summary>
        /// Does not select immediately: the item is queued unless it is absent from a belt that is
        /// already full.
        /// </summary>
        public void OnBelt(Item item)
        {
            Debug.Log("Survival.Windows.Panels----HudBeltManager.OnBelt=======>  " + _view.name);
            if (item == null)
                return;

            if (!_belt.Contains(item.Uid) && _belt.Full())
                return;
            _needSelect = item;
        }

        private int ItemIndexOf(Item item)
        {
            // Matches cells by comparing each Thing with == and returns the first match, or -1 if
            // none matches.
            for (int index = 0; index < _belt.Storage.Cells.Length; index++)
            {
                if (_belt.Storage.Cells[index].Thing == item)
                    return index;
            }

            return -1;
        }
    }
}
