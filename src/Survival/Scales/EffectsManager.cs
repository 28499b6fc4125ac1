/*
 * Turns characteristic-changed messages into effects, except in sandbox mode. Each message may
 * start the effect configured for it, and it is also passed on to deactivate effects. EffectFabric
 * builds the effects and is handed Change as their callback. Change forwards characteristic
 * changes to the characteristic manager unless the settings pause flag is set. The constructor
 * subscribes to three signals and Dispose releases them.
 */
using Survival.Signals;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
namespace Survival.Scales
{
    using Acme.Gui.Signals;
    using Save;
    using System;

    public class EffectsManager : IDisposable
    {
        private readonly EffectsData _effectsData;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly EffectFabric _effectFabric;
        private readonly ICharacteristicManager _characteristicsManager;
        private readonly PauseSettings _pauseSettings;
        private readonly Pause _pause;

        /// <summary>
        /// These hold the last values received from the settings-pause and pause signals.
        /// </summary>
        private bool _isPauseSettings;
        private bool _isPause;

        public EffectsManager(EffectsData effectsData, CharacteristicChanged characteristicChanged, EffectFabric effectFabric, ICharacteristicManager characteristicsManager,
            PauseSettings pauseSettings, Pause pause)
        {
            _effectsData = effectsData;
            _characteristicChanged = characteristicChanged;
            _effectFabric = effectFabric;
            _characteristicsManager = characteristicsManager;
            _pauseSettings = pauseSettings;
            _pause = pause;

            // These subscriptions stay active until Dispose is called.
            _pause.Listen(OnPause);
            _pauseSettings.Listen(OnPauseSettings);
            _characteristicChanged.Listen(OnSignal);
        }

        private void OnPause(bool isPause)
        {
            _isPause = isPause;
        }

        private void OnPauseSettings(bool isPause)
        {
            _isPauseSettings = isPause;
        }

        private void OnSignal(string message)
        {
            if (SaveGameManager.SandboxEnabled)
            {
                return;
            }

            // Both steps run for every message, so a message with no start effect still triggers
            // deactivation.
            ActivateEffect(message);
            DeactivateEffect(message);
        }

        private void ActivateEffect(string signal)
        {
            // Null means no effect starts on this signal, so nothing is created.
            var effectData = _effectsData.GetOnStart(signal);
            if (effectData == null)
            {
                return;
            }

            // Passing Change here routes every characteristic change made by the created effect
            // through the settings-pause check.
            _effectFabric.Create(effectData, Change);
        }

        private void DeactivateEffect(string signal)
        {
            _effectFabric.DeactivateEffect(signal);
        }

        private void Change(string characteristic, ChangesData data)
        {
            // Changes that arrive while the settings pause is on are dropped, not queued for
            // later.
            if (_isPauseSettings)
            {
                return;
            }

            _characteristicsManager.Change(characteristic, data);
        }

        public void ClearAll()
        {
            _effectFabric.ClearAll();
        }

        public void Dispose()
        {
            _characteristicChanged.Unlisten(OnSignal);
            _pauseSettings.Unlisten(OnPauseSettings);
            _pause.Unlisten(OnPause);
        }
    }
}
