using System;
using System.Reflection;
using Acme.Cloud.DataService.Interfaces;
using Containers.Controllers;
using Save.Models;
using Survival.Models;
using Zenject;

namespace Survival.Controllers
{
    // Keeps the player's save record (PlayerJson) in the data store under SettingsPrefs' "Player" key.
    // There is one live PlayerJson per manager: Create and Load overwrite it in place, so every holder of
    // an earlier GetPlayerJson() sees the current player. Where a ContainersFactory is bound (the Game scene),
    // the inventories are written into the record on Save and read back on Load.
    public class PlayerManager
    {
        private const string PREF = "Player";

        private readonly IDataService _dataService;

        [InjectOptional] private ContainersFactory _containers;

        private PlayerJson _player;

        public PlayerManager(IDataService dataService)
        {
            _dataService = dataService;
        }

        // No record yet, or one that New game left (died, respawn NewGame): the Game scene then creates the player
        // afresh, taking the name, level and dublons from that record.
        public bool IsNewPlayer
        {
            get
            {
                var stored = LoadData();
                return stored == null || stored.IsDie && stored.RespawnType == global::Save.RespawnType.NewGame;
            }
        }

        public string IsGameUpdate { get; set; } = "No";

        public string OldVersion { get; set; } = string.Empty;

        // SettingsPrefs maps "Player" to the save key; before it is installed (or without a mapping) the key is "Player".
        private static string Key
        {
            get
            {
                try
                {
                    var key = SettingsPrefs.GetKey(PREF);
                    return string.IsNullOrEmpty(key) ? PREF : key;
                }
                catch (ArgumentNullException)
                {
                    return PREF;
                }
            }
        }

        public PlayerJson GetPlayerJson()
        {
            if (_player == null)
            {
                Load();
            }
            return _player;
        }

        public PlayerJson Create()
        {
            Replace(new PlayerJson());
            return _player;
        }

        public void Load()
        {
            var stored = LoadData();
            Replace(stored ?? new PlayerJson());
            if (stored != null && _containers != null)
            {
                _containers.Load(_player);
            }
        }

        public PlayerJson LoadData()
        {
            return _dataService.GetObject<PlayerJson>(Key);
        }

        public void Save()
        {
            if (_player == null)
            {
                return;
            }
            if (_containers != null)
            {
                _containers.Save(_player);
            }
            _dataService.SetObject(Key, _player);
            _dataService.Save();
        }

        public void SaveData()
        {
            Save();
        }

        public void SaveData(PlayerJson player)
        {
            Replace(player);
            Save();
        }

        private void Replace(PlayerJson source)
        {
            if (_player == null)
            {
                _player = source;
                return;
            }
            if (source == null || ReferenceEquals(source, _player))
            {
                return;
            }
            foreach (var field in typeof(PlayerJson).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(_player, field.GetValue(source));
            }
        }
    }
}
