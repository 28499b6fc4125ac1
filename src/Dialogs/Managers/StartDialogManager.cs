/*
 * Decides when the dialog window opens. A StartDialog signal with a known event uid starts a
 * 4-second timer, and Step opens the dialog when the timer runs out. Any statistics key that
 * matches a dialog's Event opens that dialog at once. Only one window is tracked at a time. A
 * request that arrives while the window is open is kept as a single deferred dialog, which opens
 * when the "dialogwindow.closed" key arrives. Subscriptions are made in the constructor and
 * removed on level unload.
 */
using Acme.Gui.Signals;
using Dialogs.Models;
using Dialogs.Signals;
using Dialogs.Views;
using LoadLevelManager.Signals;
using Spreadsheets.Stepables;
using Statistics.Models;
using Statistics.Signals;
using Acme.Helpers;
using Survival.Signals;
using Survival.Windows;
using UnityEngine;
using Zenject;
using Acme.Gui.Controllers;

namespace Dialogs.Managers
{
    public class StartDialogManager : IStepable
    {
        /// <summary>
        /// Wraps the open signal, obtained from WindowsController, that passes a Dialog to
        /// DialogWindowManager.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<DialogWindowManager, Dialog> Dialog;

            public Transitions(WindowsController window)
            {
                Dialog = window.Window<DialogWindowManager, Dialog>();
            }
        }
        
        private readonly DialogSignals _dialogSignals;
        private readonly Dialogs _dialogs;
        private readonly StatisticsHappened _statisticEvent;
        private readonly Pause _pause;
        private readonly Transitions _transitions;
        private readonly ScreenStateChange _stateChange;
        private readonly UnloadLevel _unloadLevel;
        /// <summary>
        /// Last screen state received. IsPaused is true unless this is Active.
        /// </summary>
        private ScreenState _state;
        private bool _isDialogTime;
        private Dialog _dialog;
        private float _timer;
        private const float TimePeriod = 4f;
        /// <summary>
        /// The deferred dialog lives in a single slot, so a newer request replaces an older one.
        /// </summary>
        private bool _isDeferredDialog;
        /// <summary>
        /// Set only when this class fires the transition, and cleared only by the close statistics
        /// key.
        /// </summary>
        private bool _isDialogWindowOpened;
        private Dialog _deferredDialog;
        private bool _isPause;

        public StartDialogManager(DialogSignals dialogSignals,
            Transitions transitions,
            ScreenStateChange stateChange,
            Dialogs dialogs,
            StatisticsHappened statisticEvent,
            UnloadLevel unloadLevel,
            Pause pause)
        {
            _dialogSignals = dialogSignals;
            _transitions = transitions;
            _dialogs = dialogs;
            _statisticEvent = statisticEvent;
            _pause = pause;
            _stateChange = stateChange;
            _unloadLevel = unloadLevel;
            
            _unloadLevel.Listen(OnUnloadLevel);
            
            _dialogSignals.Start.Listen(OnStartDialog);
            _statisticEvent.Listen(VerifyStatisticsForStartDialog);
            _stateChange.Listen(OnStateChange);
            _pause.Listen(OnPause);
        }

        private void OnUnloadLevel()
        {
            // Also removes its own handler, so a later unload signal does not run this again.
            _unloadLevel.Unlisten(OnUnloadLevel);
            
            _dialogSignals.Start.Unlisten(OnStartDialog);
            _statisticEvent.Unlisten(VerifyStatisticsForStartDialog);
            _stateChange.Unlisten(OnStateChange);
            _pause.Unlisten(OnPause);
        }

        private void OnPause(bool paus)
        {
            _isPause = paus;
        }

        private void VerifyStatisticsForStartDialog(string statisticsKey, int value)
        {
            if (statisticsKey == "dialogwindow.closed")
            {
                // The flag is cleared first, so the StartDialogWindow call below opens the
                // deferred dialog instead of deferring it again.
                _isDialogWindowOpened = false;
                if (_isDeferredDialog)
                {
                    StartDialogWindow(_deferredDialog);
                }
                _isDeferredDialog = false;
                return;
            }

            var dialog = _dialogs.GetDialog(statisticsKey);
            
            // Statistics keys with no matching dialog are ignored.
            if (dialog == null) return;
            
            StartDialogWindow(dialog);
        }

        private void StartDialogWindow(Dialog dialog)
        {
            if (_isDialogWindowOpened)
            {
                // The request is held until the window closes and replaces any dialog already
                // waiting.
                _isDeferredDialog = true;
                _deferredDialog = dialog;
            }
            else
            {
                _isDialogWindowOpened = true;
                _transitions.Dialog.Fire(dialog);
            }
        }

        public bool IsPaused => _state != ScreenState.Active || _isPause;
        
        public void Step()
        {
            if (_isDialogTime)
            {
                // Counts up in seconds using Time.deltaTime. With 0.02-second frames, the dialog
                // opens on the 200th step.
                _timer += Time.deltaTime;
                if (_timer >= TimePeriod)
                {
                    StartDialogWindow(_dialog);
                    _isDialogTime = false;
                    Debug.Log("Timer = " + _timer);
                    _timer = 0;
                }
            }
        }

        private void OnStartDialog(string eventUid)
        {
            // A new StartDialog replaces any pending dialog and restarts the timer. An unknown uid
            // cancels the pending one.
            _dialog = _dialogs.GetDialog(eventUid);
            if (_dialog != null)
            {
                _isDialogTime = true;
            }
            else
            {
                _isDialogTime = false;
            }
            _timer = 0;
        }
        
        private void OnStateChange(ScreenState state)
        {
            _state = state;
        }
    }
}
