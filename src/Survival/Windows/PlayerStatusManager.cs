/*
 * Applies damage, death, consumption and timer effects to the player's status. The constructor
 * subscribes to the damage, effect damage, consume and unload signals. Damage becomes a downward
 * change on "Health", and effect damage checks for death, vibrates and records a statistic. When
 * the level unloads, all four subscriptions are removed. Tick advances the hunger and thirst
 * timers on every frame.
 */
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Scales.Interfaces;
using Acme.Gui.Controllers;
using Statistics.Signals;
using Setting.Models;
using Survival.Scales;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    public class PlayerStatusManager : ITickable
    {
        private readonly PlayerStatus _status;
        private readonly Consume _consume;
        private readonly Die _die;
        private readonly Damage _damage;
        private readonly EffectDamage _effectDamage;
        private readonly StatisticsAdd _onStatisticsAdd;
        private readonly GameSettings _settings;
        private readonly LoadLevelManager.Signals.UnloadLevel _unLoadLevel;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly ICharacteristicManager _characteristicsManager;

        public PlayerStatusManager(
            PlayerStatus status,
            Consume consume,
            Die die,
            Damage damage,
            EffectDamage effectDamage,
            StatisticsAdd onStatisticsAdd,
            GameSettings settings,
            LoadLevelManager.Signals.UnloadLevel unLoadLevel,
            CharacteristicChanged characteristicChanged,
            ICharacteristicManager characteristicsManager)
        {
            _status = status;
            _consume = consume;
            _die = die;
            _damage = damage;
            _effectDamage = effectDamage;
            _characteristicChanged = characteristicChanged;
            _characteristicsManager = characteristicsManager;
            _onStatisticsAdd = onStatisticsAdd;
            _settings = settings;
            _unLoadLevel = unLoadLevel;

            _damage.Listen(OnDamage);
            _effectDamage.Listen(OnEffectDamage);
            Init();
        }

        private void OnDamage(string kind, int amount)
        {
            // In sandbox mode, damage is ignored entirely.
            if (Save.SaveGameManager.SandboxEnabled) return;

            var data = new ChangesData(global::Survival.Scales.DataBase.EffectType.down, int.MinValue, amount, kind);
            _characteristicsManager.Change("Health", data);
        }

        private void OnEffectDamage(string kind, int amount)
        {
            if (Save.SaveGameManager.SandboxEnabled) return;

            // Death fires only when health is exactly 0, and vibration and the statistic still run
            // after it.
            if (_status.Health.Value == 0)
            {
                _die.Fire(kind);
            }

            _settings.HandleVibration();
            // The statistic key uses the damage kind in lower case. For example, "Fall" becomes
            // "player.damage.fall".
            _onStatisticsAdd.Fire("player.damage." + kind.ToLower(), amount);
        }

        private void Init()
        {
            _consume.Listen(OnConsume);
            _unLoadLevel.Listen(Dispose);
        }

        /// <summary>
        /// The unload handler removes itself as well as the other three handlers, so a later unload
        /// signal does not reach this instance.
        /// </summary>
        private void Dispose()
        {
            _consume.Unlisten(OnConsume);
            _unLoadLevel.Unlisten(Dispose);
            _damage.Unlisten(OnDamage);
            _effectDamage.Unlisten(OnEffectDamage);
        }

        private void OnConsume(Item item)
        {
            // For example, an item uid "apple" fires the characteristic id "apple.on".
            string id = item.Uid.Uid + ".on";
            _characteristicChanged.Fire(id);
        }

        public void Tick()
        {
            // This keeps running after Dispose, because Dispose touches only the signal
            // subscriptions.
            _status.Hunger.TimerAdv += Time.deltaTime;
            _status.Thirst.TimerAdv += Time.deltaTime;
        }
    }
}
