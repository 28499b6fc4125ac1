/*
 * Watches the player's hunger, thirst and health on each step and raises warnings. It sends a
 * timed event message as each configured threshold is crossed and a start message when hunger or
 * thirst reaches zero. It also opens alert windows and switches the screen to paused. The
 * constructor subscribes to consume, swimming, pause and level-unload signals, and the unload
 * handler removes all four. Per-threshold state lives in Param objects, which Initialize builds
 * from the event parameter list and which are rebuilt lazily if missing.
 */
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using LoadLevelManager.Signals;
using Observer.Interfaces;
using Observer;
using Spreadsheets.Stepables;
using Survival.Models;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class LowStatusManager : IStepable, IInitializable
    {
        public class Transitions
        {
            public readonly OpenSignal<ThirstHungerAlertManager> ThristHungerAlert;
            public readonly OpenSignal<HpAlertManager> HpAlertManager;
            public Transitions(WindowsController window)
            {
                ThristHungerAlert = window.Window<ThirstHungerAlertManager>();
                HpAlertManager = window.Window<HpAlertManager>();
            }
        }

        /// <summary>
        /// Wraps one event parameter with an IsHappen flag, so its message fires once until a
        /// consume re-arms it; Uid is Status and Condition joined together.
        /// </summary>
        private class Param
        {
            public readonly string Uid;
            public readonly Things.Models.EventParams.EventMessageParam EventParam;
            public bool IsHappen;

            public Param(Things.Models.EventParams.EventMessageParam eventParam)
            {
                EventParam = eventParam;
                Uid = eventParam.Status + eventParam.Condition;
                IsHappen = false;
            }
        }

        private readonly Transitions _transitions;
        private readonly Survival.Models.PlayerStatus _statusPlayer;
        private readonly Survival.Signals.Swimming _onSwimming;
        private readonly Things.Models.EventParams _eventParams;
        private readonly Survival.Signals.EventMessage _eventMessage;
        private readonly Survival.Signals.Consume _onConsume;
        private readonly ObserverManager _observerManager;
        private readonly LoadLevelManager.Signals.UnloadLevel _unloadLevel;
        private readonly Pause _pause;
        private bool _isSwim;
        /// <summary>
        /// Set when a zero message starts. It is shared by hunger and thirst, so while one zero
        /// message is showing the other is held back until a consume clears the flag.
        /// </summary>
        private bool _isShow;
        private bool _isPause;
        /// <summary>
        /// Set when the hunger/thirst alert opens and never cleared in this class, so that alert
        /// opens at most once per instance.
        /// </summary>
        private bool _isAlreadyOpenAlert;
        private Param[] _params;
        private readonly IObserverLite<bool> _isUseActivity;
        private ScreenStateChange _screenState;


        public LowStatusManager(
            Transitions transitions,
            Survival.Models.PlayerStatus statusPlayer,
            Survival.Signals.Swimming onSwimming,
            Things.Models.EventParams eventParams, 
            Survival.Signals.EventMessage eventMessage,
            Survival.Signals.Consume onConsume,
            ObserverManager observerManager, 
            LoadLevelManager.Signals.UnloadLevel unloadLevel,
            Pause pause,
            ScreenStateChange screenState)
        {
            _transitions = transitions;
            _statusPlayer = statusPlayer;
            _onSwimming = onSwimming;
            _eventParams = eventParams;
            _eventMessage = eventMessage;
            _onConsume = onConsume;
            _observerManager = observerManager;
            _unloadLevel = unloadLevel;
            _screenState = screenState;
            _pause = pause;

            // While this observer's value is true, Step still sends messages but opens no alerts.
            _isUseActivity = _observerManager.GetObserver<bool>("UseActivity");

            //реакция на событие
            _onConsume.Listen(CheckStatusOnConsume);

            _onSwimming.Listen(OnSwim);
            _unloadLevel.Listen(OnUnloadLevel);
            _pause.Listen(OnPause);
        }

        public bool IsPaused { get { return _isPause; } }

        /// <summary>
        /// Threshold and zero messages are checked before the swimming/activity gate, so they still
        /// fire while swimming; the alert windows do not.
        /// </summary>
        public void Step()
        {
            if (_statusPlayer?.Hunger == null || _statusPlayer.Thirst == null)
            {
                return;
            }

            if (_isPause)
            {
                return;
            }

            CheckStatusFor0(_statusPlayer.Hunger);
            CheckStatusFor0(_statusPlayer.Thirst);
            CheckStatusForEvents(_statusPlayer.Hunger);
            CheckStatusForEvents(_statusPlayer.Thirst);
            
            if (_isSwim||_isUseActivity.Value)
            {
                return;
            }
            
            // Health is checked first and is not limited by _isAlreadyOpenAlert, so its alert can
            // open again each time CheckStatus reports the next alert step.
            if (CheckStatus(_statusPlayer.Health))
            {
                _transitions.HpAlertManager.Fire();
                _screenState.Fire(ScreenState.Pause);
                return;
            }

            if (_isAlreadyOpenAlert)
                return;
            
            // Short-circuit: when hunger triggers, thirst's CheckStatus is skipped this step, so
            // thirst's alert step does not advance.
            if (CheckStatus(_statusPlayer.Hunger) || CheckStatus(_statusPlayer.Thirst))
            {
                SetPauseScreen();
            }
        }

        private void SetPauseScreen()
        {
            _transitions.ThristHungerAlert.Fire();
            _isAlreadyOpenAlert = true;
            _screenState.Fire(ScreenState.Pause);
        }

        private void OnPause(bool cond)
        {
            _isPause = cond;
        }

        /// <summary>
        /// Removes every subscription made in the constructor, so after an unload, swim, pause and
        /// consume changes no longer reach this instance.
        /// </summary>
        private void OnUnloadLevel()
        {
            _onConsume.Unlisten(CheckStatusOnConsume);
            _onSwimming.Unlisten(OnSwim);
            _unloadLevel.Unlisten(OnUnloadLevel);
            _pause.Unlisten(OnPause);
        }

        private void OnSwim(bool isSwim)
        {
            _isSwim = isSwim;
        }

        /// <summary>
        /// Re-arms thresholds that the consumed item lifts the status above, then ends the zero
        /// message for that status.
        /// </summary>
        private void CheckStatusOnConsume(Item item)
        {
            if (item==null)
            {
                Debug.LogErrorFormat("[{0}] item == null", GetType());
                return;
            }
            
            OnConsume consume = item.OnConsume;
            if (consume==null)
            {
                Debug.LogErrorFormat("[{0}] consume == null", GetType());
                return;
            }

            if (!CheckParamsWithSet("CheckStatusOnConsume"))
            {
                return;
            }

            if (consume.Hunger>0)
            {
                foreach (Param param in _params)
                {
                    // Projects the status after eating. Normalized 0.2 plus an item worth 0.3 of
                    // the maximum gives 0.5, which re-arms a threshold of 0.3 but not one of 0.6.
                    if (param.EventParam.Status == "Hunger" && _statusPlayer.Hunger.Normalized() + consume.Hunger / _statusPlayer.Hunger.Maximum > param.EventParam.Value)
                    {
                        param.IsHappen = false;
                    }
                }
                
                // Any positive hunger value clears _isShow; if hunger is still zero, the next Step
                // starts the zero message again.
                _eventMessage.Fire("Hunger0", EventMessageType.Finish);
                _isShow = false;
            }
            
            if (consume.Thirst>0)
            {
                foreach (Param param in _params)
                {
                    if (param.EventParam.Status == "Thirst" && _statusPlayer.Thirst.Normalized() + consume.Thirst / _statusPlayer.Thirst.Maximum > param.EventParam.Value)
                    {
                        param.IsHappen = false;
                    }
                }
                
                _eventMessage.Fire("Thirst0", EventMessageType.Finish);
                _isShow = false;
            }
        }

        /// <summary>
        /// True when the status is at or below the level for its current alert step; the step is
        /// then advanced, so the next call compares against the level for the new step.
        /// </summary>
        private bool CheckStatus(IStatus status)
        {
            if (status.Normalized() <= status.CurrentAlertNormilized())
            {
                status.CurrentAlertStep++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fires at most one message per call: the first threshold in list order for this status
        /// that is reached and not yet fired, keyed Status plus MessageKey. With thresholds 0.5
        /// then 0.2 and a value of 0.1, 0.5 fires this step and 0.2 on the next.
        /// </summary>
        private void CheckStatusForEvents(IStatus status)
        {
            if (!CheckParamsWithSet("CheckStatusForEvents"))
            {
                return;
            }
            
            foreach (Param param in _params.Where(param => status.Uid == param.EventParam.Status))
            {
                if (status.Normalized() <= param.EventParam.Value && !param.IsHappen)
                {
                    _eventMessage.Fire(param.EventParam.Status + param.EventParam.MessageKey, EventMessageType.Timer);
                    param.IsHappen = true;
                    return;
                }
            }
        }

        /// <summary>
        /// The zero message needs a param whose Status matches the status Uid; a status with no
        /// params never gets one.
        /// </summary>
        private void CheckStatusFor0(IStatus status)
        {
            if (_isShow)
            {
                return;
            }

            if (!CheckParamsWithSet("CheckStatusFor0"))
            {
                return;
            }
            
            foreach (Param param in _params)
            {
                if (param == null)
                {
                    continue;
                }
                
                if (status.Uid == param.EventParam.Status && status.Normalized()<=0)
                {
                    _eventMessage.Fire(param.EventParam.Status + "0", EventMessageType.Start);
                    _isShow = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the params once when missing and reports whether that worked; rebuilding resets
        /// every IsHappen flag.
        /// </summary>
        private bool CheckParamsWithSet(string methodname)
        {
            if (CheckParams(methodname))
            {
                return true;
            }
            
            SetParams();

            return CheckParams("CheckParams");
        }
        
        private bool CheckParams(string methodname)
        {
            if (_params == null)
            {
                Debug.LogErrorFormat("[{0}] {1}| _params == null", GetType(), methodname);
                return false;
            }

            return true;
        }

        public void Initialize()
        {
            SetParams();
        }

        private void SetParams()
        {
            // One Param per configured event parameter; an empty list gives an empty array, and
            // the threshold and zero checks then find nothing to fire.
            _params = new Param[_eventParams.Params.Length];

            for (var i = 0; i < _params.Length; i++)
            {
                _params[i] = new Param(_eventParams.Params[i]);
            }
        }
    }
}
