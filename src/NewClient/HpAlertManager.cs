/*
 * Shows a low-health alert that pauses the game while open, displays current health, and offers a
 * canopy button only once a "Canopy" has been built. Closing unpauses, resets any pending replace
 * and goes back. The canopy choice also sets the station's status storage to "Canopy" and opens
 * the backpack on its status-storage view.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Construct.Controllers;
using Construct.Replace.Signals;
using Survival.Controllers;
using Survival.Models;
using Survival.Views.UIView;
using Zenject;

namespace Survival.Windows
{
    public class HpAlertManager : AbstractWindowManager
    {
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
            }
        }

        private readonly UIHpAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly Transitions _transitions;
        private readonly Builder _builder;
        private readonly StationManager _stationManager;
        private readonly PauseSettings _pauseSettings;
        private readonly ReplaceSignals _replaceSignals;
        
        public HpAlertManager(
            UIHpAlertView view,
            OnBack onBack,
            PlayerStatus status,
            Transitions transitions,
            Builder builder,
            PauseSettings pauseSettings,
            ReplaceSignals replaceSignals,
            StationManager stationManager)
            : base(view)
        {
            _view = view;
            _onBack = onBack;
            _status = status;
            _transitions = transitions;
            _builder = builder;
            _stationManager = stationManager;
            _pauseSettings = pauseSettings;
            _replaceSignals = replaceSignals;
        }
        
        public override void Listen()
        {
            _view.Listen(OnClose, OnCanopy);
        }

        private void OnClose()
        {
            _pauseSettings.Fire(false);
            _replaceSignals.ResetReplace.Fire();
            _onBack.Fire();
        }

        private void OnCanopy()
        {
            // OnClose runs first, so the pause is lifted and the alert is left before the backpack
            // opens.
            OnClose();
            _stationManager.SetStatusStorage("Canopy");
            _transitions.Backpack.Fire("StatusStorage");
        }

        public override void Show()
        {
            // The pause set here is undone only by OnClose, which both close paths reach.
            _pauseSettings.Fire(true);
            var current = _status.Health.Value;
            _view.SetHp(current);
            // The canopy button is shown only if a "Canopy" is already built.
            _view.ShowButton(_builder.IsItemAlreadyBuilded("Canopy"));
            base.Show();
        }

    }
}
