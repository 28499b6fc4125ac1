/*
 * Shows backpack status and offers ways to enlarge it. Show compares the backpack's cell count
 * with the configured maximum for "Backpack". At the maximum it shows the full state; below it, it
 * shows the current level, size and the next upgrade's cost from RefreshNext. The view's buttons
 * either close the popup or pay the next cost in dublons, which fires the next-size signal and
 * closes on success. Two buttons close the popup and hand off to the extendable drag inventory
 * manager's video purchase paths.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Containers;
using Dublons.Signals;
using JetBrains.Annotations;
using Survival.Drag;
using Survival.Views.UIPanels;
using Survival.Signals;
using Survival.Widgets;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class BackpackInfoManager : AbstractWindowManager, IPopUp
    {
        private readonly UIBackpackInfoPanel _view;
        private readonly OnBack _onBack;
        
        private readonly ExtendableBackpackSettings _settings;
        private readonly IStorage _inventory;
        private readonly InventoryNext _inventoryNext;
        private readonly DublonSignals _dublonSignals;
        private readonly DragInventoryManagerExtendable _dragInventoryManagerExtendable;
        /// <summary>
        /// Set only by RefreshNext, which runs only while the backpack is below its maximum size.
        /// At the maximum, the values from an earlier Show remain.
        /// </summary>
        private int _nextSize;
        private int _nextCost;

        public BackpackInfoManager(UIBackpackInfoPanel view, OnBack onBack, ExtendableBackpackSettings settings, [Inject(Id = "backpack")] IStorage inventory, InventoryNext inventoryNext, DublonSignals dublonSignals, DragInventoryManagerExtendable dragInventoryManagerExtendable) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _settings = settings;
            _inventory = inventory;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
            _dragInventoryManagerExtendable = dragInventoryManagerExtendable;
            
            Debug.Log($"{nameof(Survival)}.{nameof(Windows)}.{nameof(Panels)}----{nameof(BackpackInfoManager)}========>  {_view.name}");
        }

        public override void Listen()
        {
            // The view takes six callbacks, and three of them simply close the popup.
            _view.Listen(OnClose, OnDublons, OnClose, OnClose, OnVideo, OnExtend);
        }

        public override void Show()
        {
            Debug.Log($"{nameof(Survival)}.{nameof(Windows)}.{nameof(Panels)}----{nameof(BackpackInfoManager)}========>  {_view.name}");
            base.Show();
            string level;
            string size;
            // A backpack at or above the configured maximum shows the max level and max size
            // instead of computing the next step.
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                level = _settings.Maxlevel("Backpack").ToString();
                size = _settings.MaxSize("Backpack").ToString();
            }
            else
            {
                RefreshNext();
                _view.InventoryFull(false);
                level = _settings.CurrentLevel("Backpack", _inventory.Cells.Length).ToString();
                size = _inventory.Cells.Length.ToString();
            }

            // Both strings become current/max. For example, a 20-cell backpack at level 2 of 5
            // with a 40-cell maximum reads "2/5" and "20/40".
            level = $"{level}/{_settings.Maxlevel("Backpack")}";
            size = $"{size}/{_settings.MaxSize("Backpack")}";
            _view.SetText(level, size, _nextCost);
        }

        private void OnVideo()
        {
            // Closing first fires the back signal before the immediate video purchase starts.
            OnClose();
            _dragInventoryManagerExtendable.OnBuyVideoImmediately();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnDublons()
        {
            // Only a success callback is supplied; the third argument is null.
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, "backpack_extension");
        }

        private void OnExtend()
        {
            Debug.Log($"OnExtend==========>");
            OnClose();
            _dragInventoryManagerExtendable.OnBuyVideo();
        }
        
        private void OnEnoughDublons()
        {
            _inventoryNext.Fire();
            OnClose();
        }

        private void RefreshNext()
        {
            _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
        }
    }
}
