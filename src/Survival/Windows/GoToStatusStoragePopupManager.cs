/*
 * A popup telling the player that a storage, identified by uid, is full, and offering to make it
 * the status storage. Open builds the header, description and name from localization keys derived
 * from the uid. OK sets the station's status storage to that uid, fires back twice and then opens
 * the backpack on "StatusStorage". Close fires back once.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Controllers;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class GoToStatusStoragePopupManager : AbstractWindowManager, IOpen<string>, IPopUp
    {
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController windows)
            {
                Backpack = windows.Window<BackpackManager, string>();
            }
        }

        private readonly UIGoToStatusStoragePopup _view;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Transitions _transitions;
        private readonly StationManager _stationManager;

        private string _uid;

        public GoToStatusStoragePopupManager(
            UIGoToStatusStoragePopup view,
            OnBack onBack,
            Transitions transitions,
            StationManager stationManager,
            LocalizationManager localization)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _localization = localization;
            _transitions = transitions;
            _stationManager = stationManager;
        }

        public override void Listen()
        {
            _view.Listen(OnOk, OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }
        
        public void Open(string uid)
        {
            _uid = uid;
            // Example: for uid "X", the keys are "Popups.FullX.Header", "Popups.X.Description" and
            // "X.Name", and the header is uppercased.
            var header = _localization.Get($"Popups.Full{uid}.Header").ToUpper();
            var description = _localization.Get($"Popups.{uid}.Description");
            var name = _localization.Get($"{uid}.Name");
            _view.Refresh(header, description, name);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnOk()
        {
            _stationManager.SetStatusStorage(_uid);
            // Back is fired twice here, compared with once in OnClose, before the backpack opens.
            _onBack.Fire();
            _onBack.Fire();
            _transitions.Backpack.Fire("StatusStorage");
        }
    }
}
