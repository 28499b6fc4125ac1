/*
 * Hunger and thirst alert. Show pauses via PauseSettings, pushes the current hunger and thirst
 * values and their colors from PlayerStatus to the view, then shows. All three buttons close with
 * the same steps (unpause, reset replace, OnBack); the net and rain buttons then open the first
 * station component in the scene whose Station equals "FishNet" or "RainCatcher".
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Construct.Replace.Signals;
using Survival.Components;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Windows
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ThirstHungerAlertManager : AbstractWindowManager
    {
        private readonly UIThirstHungerAlertView _view;
        private readonly OnBack _onBack;
        private readonly PlayerStatus _status;
        private readonly OpenStation _openStation;
        private readonly PauseSettings _pauseSettings;
        private readonly ReplaceSignals _replaceSignals;

        public ThirstHungerAlertManager(
            UIThirstHungerAlertView view,
            OnBack onBack,
            PlayerStatus status,
            PauseSettings pauseSettings,
            ReplaceSignals replaceSignals,
            OpenStation openStation
            ) : base(view)
        {

            _view = view;
            _onBack = onBack;
            _status = status;
            _openStation = openStation;
            _pauseSettings = pauseSettings;
            _replaceSignals = replaceSignals;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnNet, OnRain);
        }

        private void OnClose()
        {
            _pauseSettings.Fire(false);
            _replaceSignals.ResetReplace.Fire();
            _onBack.Fire();
        }

        private void OnNet()
        {
            // Closing runs first, so the station opens after this window's OnBack.
            OnClose();
            OpenStation("FishNet");
        }

        private void OnRain()
        {
            OnClose();
            OpenStation("RainCatcher");
        }
        private void OpenStation(string uid)
        {
            // Scans every active UIStationComponent on each call and fires OpenStation for the
            // first match only; if none matches, nothing opens.
            foreach (var o in Object.FindObjectsOfType<UIStationComponent>())
            {
                if (o.Station.Equals(uid))
                {
                    _openStation.Fire(o);
                    return;
                }
            }
        }

        public override void Show()
        {
            Debug.Log("Survival.Windows----ThirstHungerAlertManager=========>   " + _view.name);

            _pauseSettings.Fire(true);

            // Values are read once at Show and are not refreshed while the alert is open.
            var hunger = _status.Hunger.Value;
            var thirst = _status.Thirst.Value;

            _view.SetHunger(hunger, _status.Hunger.CurrentColor());
            _view.SetThirst(thirst, _status.Thirst.CurrentColor());

            base.Show();
        }
    }
}
