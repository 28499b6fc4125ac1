/*
 * Offers to grow the backpack when it lacks room. Open receives callbacks: the first runs after
 * any extension, and the optional second runs when the popup is closed without extending. On Show,
 * RefreshNext compares the backpack with its maximum size, takes the next size and cost from the
 * settings, and fills the view text. Extension can be paid with dublons directly, through a video
 * ad after a yes/no prompt, or through a video-or-dublons chooser. Each success path ends in
 * ExtendBackpack, which grows the storage and then runs the extend callback. Open must run before
 * any button is pressed, since the handlers call the stored callbacks.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Containers;
using Dublons.Signals;
using Survival.Drag;
using Survival.Signals;
using Survival.Views.UIView;
using UnityEngine.SceneManagement;
using Zenject;
using DefaultNamespace;

namespace Survival.Windows
{
    public class NotEnoughSpacePopupManager : AbstractWindowManager, IOpen<Action[]>, IPopUp
    {
        public class Transitions
        {
            public OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public OpenSignal<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data> VideoOrDublons;
            public OnBack Back;

            public Transitions(WindowsController window, OnBack back)
            {
                Back = back;
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                VideoOrDublons = window.Window<VideoOrDublonsPopupManager, VideoOrDublonsPopupManager.Data>();
            }
        }

        readonly UINotEnoughSpacePopup _view;
        readonly LocalizationManager _localization;
        readonly IStorage _inventory;
        readonly ExtendableBackpackSettings _settings;
        readonly InventoryNext _inventoryNext;
        readonly DublonSignals _dublonSignals;
        readonly Transitions _transitions;
        private readonly AdvertiseShow _advertiseShow;

        /// <summary>
        /// Next backpack size and its cost. RefreshNext sets them only while the backpack is below
        /// its maximum; otherwise they keep their earlier values.
        /// </summary>
        int _nextCost;
        int _nextSize;
        Action _onExtend;
        Action _onNotExtend;

        public NotEnoughSpacePopupManager(
            UINotEnoughSpacePopup view,
            [Inject(Id = "backpack")] IStorage inventory,
            ExtendableBackpackSettings settings,
            InventoryNext inventoryNext,
            LocalizationManager localization,
            Transitions transitions,
            AdvertiseShow advertiseShow,
            DublonSignals dublonSignals) : base(view)
        {
            _view = view;
            _localization = localization;
            _inventory = inventory;
            _settings = settings;
            _inventoryNext = inventoryNext;
            _dublonSignals = dublonSignals;
            _transitions = transitions;
            _advertiseShow = advertiseShow;
            UnityEngine.Debug.Log("Survival.Windows----NotEnoughSpacePopupManager=========>   " + _view.name);
        }

        public override void Listen()
        {
            // Three of the six view handlers are OnClose, so each of those actions goes back and
            // runs the not-extend callback.
            _view.Listen(OnClose, OnClose, OnExtend, OnClose,  OnBuyVideo, OnBuyVideoOrDublons); 
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        public override void Show()
        {
            string description;
            // Must run before the view refresh, because it sets the _nextCost shown there and the
            // _nextSize used by later purchases.
            RefreshNext(out description);
            _view.Refresh(description, _nextCost);
            base.Show();
        }

        void OnClose()
        {
            _transitions.Back.Fire();
            // Back fires first, then the not-extend callback, which is a no-op when Open got no
            // second action.
            _onNotExtend();
        }

        void OnBuyVideoOrDublons()
        {
            // The chooser is given the absolute cost. Paying with dublons extends the backpack and
            // goes back, while the other dublon callback only goes back. Picking video starts the
            // ad and goes back at once, and the extension waits for the ad result.
            VideoOrDublonsPopupManager.Data data = new VideoOrDublonsPopupManager.Data()
            {
                OnDublons = () => _dublonSignals.DublonSubtract.Fire(UnityEngine.Mathf.Abs(_nextCost), () =>
                    {
                        ExtendBackpack();
                        _transitions.Back.Fire();
                    },
                     () =>
                    {
                        _transitions.Back.Fire();
                    },
                    "backpack_extension"),
                OnVideo = () =>
                {
                    OnYes();
                    _transitions.Back.Fire();
                },
                DublonsCost = UnityEngine.Mathf.Abs(_nextCost),
                Uid = "NotEnoughSpace"
            };

            // This popup goes back before the chooser is opened.
            _transitions.Back.Fire();
            _transitions.VideoOrDublons.Fire(data);

        }

        void OnBuyVideo()
        {
            // Yes on the prompt starts the ad; no handler for a no answer is set here.
            YesNoPopupManager.Data data = new YesNoPopupManager.Data
            {
                OnYes = OnYes,
                Uid = "CellVideo"
            };
            _transitions.YesNoPopup.Fire(data);

        }

        void OnYes()
        {
            _advertiseShow.ShowVideo("backpack_extension", OnVideoSucces);
        }

        private void OnVideoSucces(Advertising.Enums.Result result)
        {
            // Only a Success result extends; any other result leaves the backpack size as it is.
            if (result == Advertising.Enums.Result.Success)
                OnEnoughDublons();
        }

        void OnExtend()
        {
            // Passes the raw _nextCost, while the chooser path uses its absolute value; no
            // callback is given for the other outcome.
            _dublonSignals.DublonSubtract.Fire(_nextCost, OnEnoughDublons, null, "backpack_extension");
        }

        void OnEnoughDublons()
        {
            ExtendBackpack();
            _transitions.Back.Fire();
        }

        private void ExtendBackpack()
        {
            // In build index 1 the backpack storage is resized directly to _nextSize through a
            // cast to Containers.Models.Storage; in other scenes the InventoryNext signal fires
            // instead.
            if (SceneManager.GetActiveScene().buildIndex == 1)
            {
                (_inventory as Containers.Models.Storage).Resize(_nextSize);
            }
            else
            {
                _inventoryNext.Fire();
            }
            // The extend callback runs after either branch.
            _onExtend();
        }

        public void Open(Action[] values)
        {
            // The array needs at least one element. A missing or null second element becomes an
            // empty action, so OnClose can always call it.
            _onExtend = values[0];
            if (values.Length < 2 || values[1] == null)
            {
                _onNotExtend = () => { };
                return;
            }
            _onNotExtend = values[1];
        }

        void RefreshNext(out string description)
        {
            // At or above the maximum, the view shows the full state with the plain description,
            // and _nextSize and _nextCost are not recomputed.
            if (_inventory.Cells.Length >= _settings.MaxSize("Backpack"))
            {
                _view.InventoryFull(true);
                description = _localization.Get("Popups.NotEnoughSpace.Description");
            }
            else
            {
                _view.InventoryFull(false);
                description = _localization.Get("Popups.NotEnoughSpaceEx.Description");
                int oldSize = _inventory.Cells.Length;
                // Example: with 20 cells and a next size of 30, addSize is 10, which fills {0} in
                // the localized description.
                _settings.Next("Backpack", _inventory.Cells.Length, out _nextSize, out _nextCost);
                int addSize = _nextSize - oldSize;
                description = string.Format(description, addSize);
            }
        }
    }
}
