/*
 * A HUD status bar panel whose Step pushes player status, the current raft rating, the pause flag
 * and a border flag into the view, then turns the hunger and thirst restore buttons on or off.
 * Pause and screen-state signals only cache values that Step reads later, and level unload removes
 * those subscriptions again. The view's button callback is wired separately through Listen and
 * Unlisten. A press on a restore button, unless the "UseActivity" observer is true, fires a reset
 * signal and opens a yes/no popup whose uid depends on the status kind.
 */
using System;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Construct.Replace.Signals;
using DefaultNamespace;
using DefaultNamespace.RatingRaft;
using LoadLevelManager.Signals;
using Observer;
using Observer.Interfaces;
using Survival.Models;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Survival.Widgets.Enums;
using Survival.Widgets.UI.Button;
using Spreadsheets.Stepables;
using UnityEngine;
using Zenject;


namespace Survival.Windows.Panels
{
    public class HealthManager : IHud, IPanel, IStepable
    {
        /// <summary>
        /// Hunger or thirst level at or below which _preloaded is latched to true.
        /// </summary>
        private int _preload = 70;

        private readonly UIHudStatusBar _view;
        private readonly PlayerStatus _statusPlayer;
        private readonly AdvertiseShow _advertise;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly RatingRaftManager _ratingRaftManager;
        private readonly Pause _pause;
        private readonly UnloadLevel _unloadLevel;
        private readonly ScreenStateChange _screenStateChange;

        /// <summary>
        /// Injected separately from _statusPlayer; Step reads the ad timers and periods from this
        /// one and the current values from _statusPlayer.
        /// </summary>
        private readonly PlayerStatus _playerStatus;
        private readonly ReplaceSignals.Reset _replaceSignalsReset;
        private readonly ICharacteristicManager _characteristicsManager;

        private RestoringType _restoringType;
        private bool _preloaded;
        private float _currentHunger;
        private float _currentThirst;
        private IStatus _currentStatus;
        private bool _showVideo;
        private bool _isPaused;
        private ScreenState _screenState;
        private readonly IObserverLite<bool> _observableIsUseActivity;
        /// <summary>
        /// Threshold for offering a restore button: hunger or thirst must be at or below this
        /// value.
        /// </summary>
        private int _show = 50;

        public HealthManager(UIHudStatusBar view, PlayerStatus statusPlayer, AdvertiseShow advertise,
            Pause pause, UnloadLevel unloadLevel, ObserverManager observerManager, PlayerStatus playerStatus,
            ReplaceSignals.Reset replaceSignalsReset, AnalyticsManager analytics,
            Transitions transitions, RatingRaftManager ratingRaftManager, ScreenStateChange screenStateChange,
            ICharacteristicManager characteristicsManager)
        {
            _view = view;
            _statusPlayer = statusPlayer;
            _advertise = advertise;
            _analytics = analytics;
            _transitions = transitions;
            _ratingRaftManager = ratingRaftManager;
            _pause = pause;
            _unloadLevel = unloadLevel;
            _playerStatus = playerStatus;
            _replaceSignalsReset = replaceSignalsReset;
            _characteristicsManager = characteristicsManager;
            _screenStateChange = screenStateChange;
            // The observer is fetched once by key and read on every button press through
            // _isUseActivity.
            _observableIsUseActivity = observerManager.GetObserver<bool>("UseActivity");
            // These three subscriptions live from construction until OnLevelUnload, independent of
            // Listen and Unlisten.
            _pause.Listen(OnPause);
            _unloadLevel.Listen(OnLevelUnload);
            _screenStateChange.Listen(OnScreenStateChange);
            Debug.Log("Survival.Windows.Panels----HealthManager==========>  " + _view.gameObject.name);
        }

        public string Uid => "Health";
        
        private bool _isUseActivity => _observableIsUseActivity.Value;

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
            _view.Listen(OnRestoringButton);
        }

        public void Unlisten()
        {
            // Guards against a missing view when Unlisten runs during teardown.
            if (_view == null) return;
            _view.Unlisten();
        }

        /// <summary>
        /// Always reports not paused to the stepper; the cached _isPaused only changes what Step
        /// shows.
        /// </summary>
        public bool IsPaused => false;

        public void Step()
        {
            // Borders are drawn only on the plain screen or the map, as set by the last
            // ScreenStateChange.
            bool showBorders = _screenState == ScreenState.None || _screenState == ScreenState.Map;
            _view.Refresh(_statusPlayer, _ratingRaftManager.GetCurrentRating(), _isPaused, showBorders);
            
            _currentHunger = _statusPlayer.Hunger.Value;
            // Latched once and not cleared anywhere in this class, so later rises above 70 leave
            // it true.
            if (_currentHunger <= _preload && !_preloaded)
            {
                _preloaded = true;
            }
            // Example: hunger 45 with TimerAdv 30 and Period 30 while unpaused enables the button;
            // hunger 55, TimerAdv 29 or a pause disables it.
            if (!_isPaused && _currentHunger <= _show && _playerStatus.Hunger.TimerAdv >= _playerStatus.Hunger.Period)
            {
                _view.HungerRestoringActive(true);
            }
            else
            {
                _view.HungerRestoringActive(false);
            }
            _currentThirst = _statusPlayer.Thirst.Value;
            if (_currentThirst <= _preload && !_preloaded)
            {
                _preloaded = true;
            }
            // Same rule as hunger, using the thirst value, timer and period.
            if (!_isPaused && _currentThirst <= _show && _playerStatus.Thirst.TimerAdv >= _playerStatus.Thirst.Period)
            {
                _view.ThirstRestoringActive(true);
            }
            else
            {
                _view.ThirstRestoringActive(false);
            }
        }

        private void OnScreenStateChange(ScreenState screenState)
        {
            _screenState = screenState;
        }

        private void OnPause(bool cond)
        {
            _isPaused = cond;
        }

        private void OnLevelUnload()
        {
            Debug.Log("Survival.Windows.Panels---HealthManager.OnLevelUnload=========> " + _view.name);
            // Removes exactly the subscriptions made in the constructor, including this handler
            // itself.
            _unloadLevel.Unlisten(OnLevelUnload);
            _screenStateChange.Unlisten(OnScreenStateChange);
            _pause.Unlisten(OnPause);
        }

        private void OnRestoringButton(RestoringType kind, UISimpleButton button)
        {
            Debug.Log("Survival.Windows.Panels---HealthManager.OnRestoringButton=========> " + button.name);
            // While an activity is in use, the press is ignored and no popup opens.
            if (_isUseActivity)
                return;
            
            // The reset signal fires before the popup opens, even if the user then declines.
            _replaceSignalsReset.Fire();
            YesNoPopupManager.Data data = new YesNoPopupManager.Data();
            switch (kind)
            {
                case RestoringType.Hunger:
                    _currentStatus = _statusPlayer.Hunger;
                    data.Uid = "CannedVideo";
                    break;
                case RestoringType.Thirst:
                    _currentStatus = _statusPlayer.Thirst;
                    data.Uid = "WaterVideo";
                    break;
                case RestoringType.Health:
                    _currentStatus = _statusPlayer.Health;
                    data.Uid = "HealthVideo";
                    break;
                // Any RestoringType other than the three handled ones throws instead of opening a
                // popup.
                default:
                    throw new ArgumentOutOfRangeException(nameof(kind), kind, null);
            }

            // The closure captures the kind, so a confirmation is routed back with the status that
            // was pressed.
            data.OnYes = () => { OnWatch(kind); };
            _transitions.YesNoPopup.Fire(data);
        }

        private void OnWatch(RestoringType type)
        {
        }

        private void ButtonLocked(RestoringType type)
        {
            if (_view == null)
                return;
            // Hunger maps to the hunger button; every other kind maps to the thirst button.
            if (type == RestoringType.Hunger)
                _view.HungerRestoringLocked();
            else
                _view.ThirstRestoringLocked();
        }

        private void OnCompleteVideo()
        {
        }

        /// <summary>
        /// Resolves the yes/no popup open signal from the WindowsController once, at construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;

            public Transitions(WindowsController window)
            {
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
            }
        }
    }
}
