/*
 * Maintains the player's dublon balance in response to add, subtract and delayed-subtract signals.
 * The constructor subscribes to them, and a level unload removes every subscription. Initialize
 * loads the player record; until then each handler returns without doing anything. Successful
 * changes report to analytics and save player data. A delayed subtract that finds too few dublons
 * opens a yes/no popup that can lead to the bank.
 */
using System;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Adrvertise;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Save.Models;
using Survival.Controllers;
using Survival.Windows;
using UnityEngine;
using Zenject;

namespace Dublons
{
    public class DublonsManager : IInitializable
    {
        private readonly DublonSignals _signals;
        private readonly UnloadLevel _unloadLevel;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly PlayerManager _playerManager;

        private readonly Transitions _transitions;

        /// <summary>
        /// Stays null until Initialize runs; each handler checks it first and ignores signals while
        /// it is null.
        /// </summary>
        private PlayerJson _player;

        public DublonsManager(DublonSignals signals, Transitions transitions,
            PlayerManager playerManager, UnloadLevel unloadLevel,
            AnalyticsRaft analyticsRaft)
        {
            _signals = signals;
            _unloadLevel = unloadLevel;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _playerManager = playerManager;

            _signals.DublonAdd.Listen(OnAddDublons);
            _signals.DublonSubtract.Listen(OnSubtractDublons);
            _signals.DublonDelayedSubtract.Listen(OnDelayedSubstractDublons);

            _unloadLevel.Listen(OnUnloadLevel);
        }

        public void Initialize()
        {
            _player = _playerManager.GetPlayerJson();
        }

        /// <summary>
        /// Detaches all three signal handlers and this unload handler itself, so nothing fires on
        /// this instance after the level unloads.
        /// </summary>
        void OnUnloadLevel()
        {
            _signals.DublonAdd.Unlisten(OnAddDublons);
            _signals.DublonSubtract.Unlisten(OnSubtractDublons);
            _signals.DublonDelayedSubtract.Unlisten(OnDelayedSubstractDublons);

            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnSubtractDublons(int value, Action onEnough, Action onNotEnough, string placement)
        {
            Debug.Log("Dublons----DublonsManager.OnSubtractDublons()============>  " + onEnough);
            if (_player == null)
                return;

            Debug.Log("Dublons----DublonsManager.OnSubtractDublons()============>1111  " + onEnough);

            // A negative value is logged as an error and changes nothing.
            if (value < 0)
            {
                Debug.LogErrorFormat("[{0}] Subtract| The value must not be less than 0. value = {1}. placement = {2}",
                    GetType(), value, placement);
                return;
            }

            Debug.Log("Dublons----DublonsManager.OnSubtractDublons()============>2222  " + onEnough);
            var delta = _player.Dublon - value;
            Debug.Log("2020---2222 ");
            // For example, a balance of 10 and a value of 25 gives delta -15, which takes this
            // branch. Here 15 is added to the balance and "showReward" is called on the current
            // Unity activity through the Android JNI bridge. Neither callback runs, and no save
            // happens in this branch.
            if (delta < 0)
            {
                _player.Dublon += 15;
                AndroidJavaObject jo =
                    new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject jos = jo.GetStatic<AndroidJavaObject>("currentActivity");
                jos.Call<string>("showReward", 0);
                return;
            }
            else
            {
                Debug.Log("Dublons----DublonsManager.OnSubtractDublons()============>3333  " + onEnough);

                // With enough dublons the deduction happens before onEnough runs. Analytics is
                // skipped for a zero cost, and the data is saved.
                _player.Dublon = delta;
                if (onEnough != null) onEnough();

                if (value != 0) _analyticsRaft.OnDublonSubstract(placement);
                _playerManager.SaveData();
            }

            Debug.Log("Dublons----DublonsManager.OnSubtractDublons()============>4444  " + onEnough);
        }

        /// <summary>
        /// The deduction waits until the caller invokes the Action that it receives through
        /// onEnough. onEnough is called without a null check, so it must not be null.
        /// </summary>
        private void OnDelayedSubstractDublons(int value, Action<Action> onEnough, Action onYes, string placement)
        {
            Debug.Log("Dublons----DublonsManager.OnDelayedSubstractDublons()============>  " + onEnough);
            if (_player == null)
                return;

            Debug.Log("Dublons----DublonsManager.OnDelayedSubstractDublons()============>1111  " + onEnough);

            if (value < 0)
            {
                Debug.LogErrorFormat("[{0}] DelayedSubstract| The value must not be less than 0. value = {1}. placement = {2}", GetType(), value, placement);
                return;
            }

            Debug.Log("Dublons----DublonsManager.OnDelayedSubstractDublons()============>2222  " + onEnough);
            var delta = _player.Dublon - value;
            Debug.Log("2020---111 ");
            if (delta < 0)
            {
                // With too few dublons no callback runs. The player is shown a popup whose yes
                // choice opens the bank.
                OpenYesNoPopup();
                return;
            }
            else
            {
                Debug.Log("Dublons----DublonsManager.OnDelayedSubstractDublons()============>3333  " + onEnough);

                // The delta is captured now. For example, with a balance of 50 and a value of 20,
                // confirming later sets the balance to 30 even if it changed in between.
                onEnough(() =>
                {
                    if (onYes != null) onYes();

                    _player.Dublon = delta;
                    if (value != 0)
                        _analyticsRaft.OnDublonSubstract(placement);
                    // This call runs for every confirmed spend, zero included, unlike the
                    // OnDublonSubstract call above it.
                    _analyticsRaft.PlayerSpend20Coins(value);
                    _playerManager.SaveData();
                });
            }

            Debug.Log("Dublons----DublonsManager.OnDelayedSubstractDublons()============>4444  " + onEnough);
        }

        private void OnAddDublons(int value, string placement)
        {
            if (_player == null)
                return;

            if (value < 0)
            {
                Debug.LogErrorFormat("[{0}] Add| The value must not be less than 0. value = {1}. placement = {2}",
                    GetType(), value, placement);
                return;
            }

            // The added value is not checked for int overflow.
            _player.Dublon += value;
            _analyticsRaft.OnDublonAdd(placement);
            _playerManager.SaveData();
        }

        private void OpenYesNoPopup()
        {
            var data = new YesNoPopupManager.Data
            {
                Uid = "NotEnoughDublons",
                OnYes = OpenBank
            };
            _transitions.YesNoPopup.Fire(data);
        }

        private void OpenBank()
        {
            _transitions.Bank.Fire("Money");
        }

        /// <summary>
        /// Wraps the open signals for the yes/no popup and the bank window, both taken from the
        /// windows controller.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<YesNoPopupManager, YesNoPopupManager.Data> YesNoPopup;
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                YesNoPopup = window.Window<YesNoPopupManager, YesNoPopupManager.Data>();
                Bank = window.Window<BankManager, string>();
            }
        }
    }
}
