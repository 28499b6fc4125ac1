using Acme.Cloud.DataService.Interfaces;
using Quests;
using Save;
using Survival.Controllers;
using Survival.Models;
using Survival.Scales.DataBase;
using Survival.Scales.Interfaces;
using Survival.Signals;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Scales
{
    /// <summary>
    /// Holds the player's characteristics by uid, keeps player statuses in step with them and
    /// routes changes from effects.
    /// </summary>
    public class CharacteristicsManager : ICharacteristicManager
    {
        private readonly CharacteristicsData _characteristicsData;
        private readonly CharacteristicFabric _characteristicFabric;
        private readonly CharacteristicChanged _characteristicChanged;
        private readonly PlayerStatus _playerStatus;
        private readonly CharacteristicSaveLoad _characteristicSaveLoad;
        private readonly EffectDamage _effectDamage;
        private readonly PlayerManager _playerManager;

        /// <summary>
        /// Load runs only once per instance; New does not reset this flag.
        /// </summary>
        private bool _loaded = false;

        private Dictionary<string, ICharacteristic> _characteristics = new Dictionary<string, ICharacteristic>();

        public CharacteristicsManager(CharacteristicsData characteristicsData,
                                      CharacteristicFabric characteristicFabric,
                                      CharacteristicChanged characteristicChanged,
                                      PlayerStatus playerStatus,
                                      CharacteristicSaveLoad characteristicSaveLoad,
                                      EffectDamage effectDamage,
                                      PlayerManager playerManager)
        {
            _characteristicsData = characteristicsData;
            _characteristicFabric = characteristicFabric;
            _characteristicChanged = characteristicChanged;
            _playerStatus = playerStatus;
            _characteristicSaveLoad = characteristicSaveLoad;
            _effectDamage = effectDamage;
            _playerManager = playerManager;
        }

        public void New()
        {
            Clear();
            Create();
        }

        private void Clear()
        {
            _characteristics = new Dictionary<string, ICharacteristic>();
        }

        private void Create()
        {
            // A new game starts from status.Start; otherwise status.Value is kept. Each status's
            // Maximum overrides the asset's upper bound.
            var isNewGame = _playerManager.GetPlayerJson().RespawnType == RespawnType.NewGame;

            foreach (var status in _playerStatus.Statuses)
            {
                var current = !isNewGame ? status.Value : status.Start;
                AddCharacteristic(status.Uid, current, status.Maximum);
            }
            // These two come only from asset defaults. Status uids must not repeat them, since
            // adding a duplicate throws.
            AddCharacteristic("Temperature");
            AddCharacteristic("Armor");
        }

        /// <summary>
        /// загружает сохранённые характеристики
        /// </summary>
        public void Load()
        {
            if (_loaded)
            {
                return;
            }
            _loaded = true;

            CharacteristicSaveLoad.Data[] datas = _characteristicSaveLoad.Load();

            // An empty array means no save, which falls through to New.
            if (datas.Length > 0)
            {
                List<string> hmt = new List<string> { "Health", "Hunger", "Thirst" };

                foreach (var data in datas)
                {
                    string uid = data.Uid;
                    CharacteristicData loadData = _characteristicsData.Get(uid);

                    var player = _playerManager.GetPlayerJson();

                    // With the player's ToCharacteristic flag set, Health, Hunger and Thirst come
                    // from player status. Every other characteristic returns to its asset default.
                    if (player.ToCharacteristic)
                    {
                        if (hmt.Contains(uid))
                        {
                            if (uid == "Health")
                            {
                                data.Value = _playerStatus.Health.Value;
                            }
                            if (uid == "Hunger")
                            {
                                data.Value = _playerStatus.Hunger.Value;
                            }
                            if (uid == "Thirst")
                            {
                                data.Value = _playerStatus.Thirst.Value;
                            }
                        }
                        else
                        {
                            data.Value = loadData.Value;
                        }
                    }

                    // The saved range is always replaced by the asset range, so bounds moved by
                    // limit effects are not restored.
                    data.Range = loadData.CommonRange;
                    // NotRange characteristics always load with the asset value, overriding
                    // everything above.
                    if (loadData.NotRange)
                    {
                        data.Value = loadData.Value;
                    }

                    AddCharacteristic(data);
                }
                // The flag applies to one load only.
                _playerManager.GetPlayerJson().ToCharacteristic = false;
                return;
            }

            New();
        }

        /// <summary>
        /// сохраняет все характеристики
        /// </summary>
        public void Save()
        {
            // Skipped when empty, so a manager holding nothing cannot overwrite a save with an
            // empty one.
            if (_characteristics.Count > 0)
            {
                _characteristicSaveLoad.Save(_characteristics);
            }
        }

        /// <summary>
        /// добавляет характеристику по uid и значению
        /// </summary>
        /// <param name="uid">идентификатор характеристики</param>
        /// <param name="value">значение типа int</param>
        public void AddCharacteristic(string uid, int value)
        {
            // An existing uid is kept as it is, and the value is not applied.
            if (_characteristics.ContainsKey(uid))
            {
                return;
            }

            CharacteristicData data = _characteristicsData.Get(uid);
            data.Value = value;

            AddCharacteristic(data);
        }

        /// <summary>
        /// изменить характеристику
        /// </summary>
        /// <param name="uid">имя характеристики</param>
        /// <param name="data">данные изменения</param>
        public void Change(string uid, ChangesData data)
        {
            // A missing uid triggers the one-time Load. After that, unknown uids only log an
            // error.
            if (!_characteristics.ContainsKey(uid))
            {
                Load();
                if (!_characteristics.ContainsKey(uid))
                {
                    Debug.LogErrorFormat("[{0}] can't find characteristic '{1}'", GetType(), uid);
                    return;
                }
            }

            // Until the tutorial is done, Time-driven changes to Temperature are dropped.
            if (!EventQuestStarter.TutorialDone &&
                uid == "Temperature" && data.Source == "Time")
            {
                return;
            }

            ICharacteristic c = _characteristics[uid];

            int currentValue = c.Value;

            c.Change(data);
            // The status is updated after the change, so it shows the new value.
            UpdatePlayerStatus(c);

            // Negative for a loss, e.g. Health going from 80 to 65 gives -15, which is what Fire
            // receives. Source is the first segment of the effect uid, such as "Hunger".
            int inc = c.Value - currentValue;

            if (uid == "Health" && currentValue > c.Value) // Damage
            {
                _effectDamage.Fire(data.Source, inc);
            }
        }

        /// <summary>
        /// отдает характеристику пользователя по имени
        /// </summary>
        /// <param name="uid">имя характеристики</param>
        public ICharacteristic GetCharacteristic(string uid)
        {
            if (_characteristics.ContainsKey(uid))
            {
                return _characteristics[uid];
            }

            Debug.LogErrorFormat("[{0}] can't find characteristic '{1}'", GetType(), uid);
            return null;
        }

        /// <summary>
        /// Debug text. Temperature also shows its bounds, e.g. no state, bounds -10 and 40 and
        /// value 20 give "Temperature()[-10.40]:20  ".
        /// </summary>
        public string GetAllInfo()
        {
            string temp = "Temperature";
            string info = string.Empty;

            foreach (var pair in _characteristics)
            {
                ICharacteristic c = pair.Value;
                string cCurrentState = c.CurrentState != null ? c.CurrentState.Name : string.Empty;
                if (c.Name == temp)
                {
                    info += $"{pair.Key}({cCurrentState})[{c.Min}.{c.Max}]:{c.Value}  ";
                }
                else
                {
                    info += $"{pair.Key}({cCurrentState}):{c.Value}  ";
                }
            }
            return info;
        }

        private void AddCharacteristic(CharacteristicSaveLoad.Data data)
        {
            CharacteristicData c = _characteristicsData.Get(data.Uid);

            c.Value = data.Value;
            // Replaces the asset range with the one passed in.
            c.CommonRange = data.Range;

            AddCharacteristic(c);
        }

        private void AddCharacteristic(string uid, int value, int max)
        {
            CharacteristicData c = _characteristicsData.Get(uid);

            c.Value = value;
            // Only the upper bound is overridden; the lower one stays from the asset.
            c.CommonRange.Max = max;

            AddCharacteristic(c);
        }

        private void AddCharacteristic(string uid)
        {
            CharacteristicData c = _characteristicsData.Get(uid);
            AddCharacteristic(c);
        }

        private void AddCharacteristic(CharacteristicData data)
        {
            ICharacteristic c = _characteristicFabric.Create(data, NotifyAboutChange);
            // Dictionary.Add throws on a repeated uid; only the public overload checks first.
            _characteristics.Add(data.Uid, c);
            UpdatePlayerStatus(c);
        }

        private void UpdatePlayerStatus(ICharacteristic characteristic)
        {
            IStatus playerStatus = _playerStatus.GetStatus(characteristic.Name);
            // Characteristics without a matching player status are not mirrored.
            if (playerStatus == null) { return; }

            playerStatus.SetValue(characteristic.Value);
            playerStatus.Maximum = characteristic.Max;
        }

        private void NotifyAboutChange(string text)
        {
            _characteristicChanged.Fire(text);
        }
    }
}
