/*
 * A popup that offers to enlarge a storage when it runs out of space. Open must come before Show,
 * because it stores the storage, its type key and the callbacks. Show asks
 * ExtendableBackpackSettings, by type, for the next size and price, or switches the view to its
 * full state at the maximum size. Extending charges dublons, then runs the extend action and goes
 * back. Each close slot runs the not-extend action and goes back.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Dublons.Signals;
using Survival.Drag;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class ExtendStoragePopupManager : AbstractWindowManager, IOpen<ExtendStoragePopupManager.Data>, IPopUp
    {
        public class Data
        {
            /// <summary>
            /// Actions[0] is the extend callback and is required; Actions[1] is the optional
            /// callback for declining.
            /// </summary>
            public System.Action[] Actions;
            public IStorage Storage;
            public string Type;
        }

        private readonly UINotEnoughSpacePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly ExtendableBackpackSettings _settings;
        private readonly DublonSignals _dublonSignals;
        /// <summary>
        /// Set by RefreshNext; when the storage is already at maximum size, this keeps its earlier
        /// value.
        /// </summary>
        private int _nextCost;
        private int _nextSize;
        private Action _onExtend;
        private Action _onNotExtend;
        private IStorage _storage;
        private string _type;


        public ExtendStoragePopupManager(
            UINotEnoughSpacePopup view,
            OnBack onBack,
            ExtendableBackpackSettings settings,
            LocalizationManager localization,
            DublonSignals dublonSignals)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;

            _settings = settings;
            _dublonSignals = dublonSignals;
        }

        public override void Listen()
        {
            // Three of the view's slots are bound to OnClose.
            _view.Listen( OnClose,
                OnClose,
                OnExtend,
                OnClose,
                OnBuyVideo,
                OnBuyVideoOrDublons);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }
        
        public override void Show()
        {
            RefreshNext(out var description);
            _view.Refresh(description, _nextCost);
            base.Show();
        }

        private void OnBuyVideo()
        {

        }

        private void OnBuyVideoOrDublons()
        {

        }
        
        private void OnClose()
        {
            _onNotExtend();
            _onBack.Fire();
        }

        private void OnExtend()
        {
            // The dublon spend is tagged with the storage type followed by "_extension".
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, $"{_type}_extension");
        }

        private void OnEnoughDublons()
        {
            _onExtend();
            _onBack.Fire();
        }

        public void Open(Data data)
        {
            // Actions must be a non-null, non-empty array, because element 0 is read
            // unconditionally.
            _onExtend = data.Actions[0];
            _storage = data.Storage;
            _type = data.Type;

            // A missing or null second action becomes a no-op, so OnClose can call it without a
            // check.
            if (data.Actions.Length < 2 || data.Actions[1] == null)
            {
                _onNotExtend = () => { };
                return;
            }

            _onNotExtend = data.Actions[1];
        }

        private void RefreshNext(out string description)
        {
            // A storage at or above the configured maximum shows the full state and its plain
            // description.
            if (_storage.Cells.Length >= _settings.MaxSize(_type))
            {
                _view.InventoryFull(true);
                description = _localization.Get("Popups.NotEnoughSpace.Description");
                return;
            }

            _view.InventoryFull(false);
            description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
            var currSize = _storage.Cells.Length;
            // Next returns the size and cost of the step after the current cell count.
            _settings.Next(_type, _storage.Cells.Length, out _nextSize, out _nextCost);
            // Example: with 20 cells now and a next size of 25, count is 5, which fills the
            // description's placeholder.
            var count = _nextSize - currSize;
            description = string.Format(description, count);
        }
    }
}
