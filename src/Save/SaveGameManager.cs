/*
 * Saves and restores a survival session: health, hunger and thirst values with their alert steps
 * and timers, world and play time, buildings, inventory and statistics. Load picks one path: a
 * sandbox start, a brand-new player, continuing a living save, sending a system death to the
 * GameOver scene, or respawning with settings for the respawn type. Tick autosaves after more than
 * 15 real seconds. Quitting and level unload also save, and unload removes the subscriptions. Save
 * writes into the shared _playerJson record, so Load must have set it first.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Adrvertise;
using Construct;
using Construct.Controllers;
using Construct.Model;
using Containers;
using Containers.Controllers;
using static Containers.Models.Storage;
using DefaultNamespace.Survival.GameOver;
using DG.Tweening;
using Installers;
using InteractableTutorial;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Markers.Models;
using Markers.Signals;
using Other;
using Quests;
using Save;
using Save.Models;
using Statistics;
using Statistics.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Scales.Interfaces;
using Survival.Models;
using Survival.Player3d;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Things;
using Things.Models;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using Observer;
using Observer.Interfaces;
using Survival.MapEvents;
using Zenject;

namespace Save
{
    public class SaveGameManager : ITickable
    {
        /// <summary>
        /// When true, Load builds a fresh sandbox player and Save stores only the buildings.
        /// </summary>
        public static bool SandboxEnabled = false;
        
        private readonly ContainersFactory _containers;
        private readonly Builder _builder;
        private readonly IDataService _dataService;
        private readonly Constructions _constructions;
        private readonly StartIngridients _startIngredients;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly StatisticsInc _statisticsInc;
        private readonly StatisticsManager _statisticsManager;
        private readonly StatusesSettings _statusesSettings;
        private readonly QuestManager _questManager;
        private readonly RegionQuestLineManager _regionQuestLine;
        private readonly InteractableTutorialManager _interactable;
        private readonly TutorialStepDone _tutorialStepDone;
        private readonly LevelManager _levelManager;
        private readonly ObserverManager _observerManager;
        private readonly WorldTimeManager _worldTimeManager;
        private readonly PlayerManager _playerManager;
        private readonly UnloadLevel _unLoadLevel;
        private readonly MapEventsManager _eventsManager;
        private readonly Acme.Gui.Signals.Pause _pause;
        private readonly ProcessesManager _processesManager;
        private readonly AnalyticsRaft _analytics;
        private readonly PlayerLevels _levels;
        private readonly PlayerStatus _playerStatus;
        private readonly ScoreItemsForGameOver _scoreItemsForGameOver;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private readonly Items _items;
        private readonly ICharacteristicManager _characteristicsManager;

        private readonly Player3dView _player3DView;

        /// <summary>
        /// Holds the realtimeSinceStartup value of the last save. Tick measures the autosave
        /// interval from it.
        /// </summary>
        private double _previous;
        /// <summary>
        /// The player record from the player manager. Save copies the live status values into it,
        /// and Load and Create replace it.
        /// </summary>
        private PlayerJson _playerJson;

        /// <summary>
        /// Kept so the delayed tutorial call has a stored delegate to invoke.
        /// </summary>
        private Action _stepDone;

        /// <summary>
        /// Both observers are looked up by name in the constructor and only read in Save.
        /// </summary>
        private IObserverLite<float> _worldTime;
        private IObserverLite<float> _totalPlayerTime;

        public SaveGameManager(ContainersFactory containers, Builder builder,
            IDataService dataService, Constructions constructions,
            StartIngridients startIngredients, StatisticsAdd statisticsAdd,
            StatisticsInc statisticsInc, StatisticsManager statisticsManager, StatusesSettings statusesSettings,
            QuestManager questManager, RegionQuestLineManager regionQuestLine, InteractableTutorialManager interactable,
            TutorialStepDone tutorialStepDone, LevelManager levelManager,
            ObserverManager observerManager, WorldTimeManager worldTimeManager, PlayerManager playerManager,
            UnloadLevel unLoadLevel, MapEventsManager eventsManager, Acme.Gui.Signals.Pause pause,
            PlayerLevels levels, PlayerStatus playerStatus, ProcessesManager processesManager,
            AnalyticsRaft analytics, ScoreItemsForGameOver scoreItemsForGameOver, Items items,
            HealthRegenerationSettings healthRegenerationSettings, ICharacteristicManager characteristicsManager, Player3dView player3DView)
        {
            _containers = containers;
            _builder = builder;
            _dataService = dataService;
            _constructions = constructions;
            _startIngredients = startIngredients;
            // Starts the autosave countdown, so the first Tick save comes about 15 seconds after
            // construction.
            _previous = Time.realtimeSinceStartup;

            _statisticsAdd = statisticsAdd;
            _statisticsInc = statisticsInc;
            _statisticsManager = statisticsManager;

            _statusesSettings = statusesSettings;
            _questManager = questManager;
            _interactable = interactable;
            _tutorialStepDone = tutorialStepDone;

            _levelManager = levelManager;
            _observerManager = observerManager;
            _worldTimeManager = worldTimeManager;

            _playerManager = playerManager;

            _unLoadLevel = unLoadLevel;

            _eventsManager = eventsManager;
            _pause = pause;
            _processesManager = processesManager;

            _analytics = analytics;
            _levels = levels;
            _playerStatus = playerStatus;
            _regionQuestLine = regionQuestLine;
            _scoreItemsForGameOver = scoreItemsForGameOver;
            _healthRegenerationSettings = healthRegenerationSettings;
            _items = items;
            _characteristicsManager = characteristicsManager;

            _player3DView = player3DView;

            // Quitting saves. Unloading the level runs Dispose, which saves and then removes all
            // three subscriptions.
            SurvivalInstaller.OnQuit += SurvivalInstallerOnOnQuit;
            _worldTime = _observerManager.GetObserver<float>("WorldTime");
            _totalPlayerTime = _observerManager.GetObserver<float>("TotalPlayerTime");
            _unLoadLevel.Listen(Dispose);
            _pause.Listen(OnPause);
        }

        /// <summary>
        /// Works for both pause and unpause, since the flag is ignored. It backdates the last save
        /// by 15 seconds, so the next Tick saves. For example, a pause at t=100 sets _previous to
        /// 85, and a Tick at 100.02 sees 15.02 &gt; 15.
        /// </summary>
        private void OnPause(bool paus)
        {
            _previous = Time.realtimeSinceStartup - 15f;
        }

        /// <summary>
        /// Saves first, while the record and subscriptions are still in place, then unsubscribes
        /// from unload, pause and quit.
        /// </summary>
        private void Dispose()
        {
            Save();
            _unLoadLevel.Unlisten(Dispose);
            _pause.Unlisten(OnPause);
            SurvivalInstaller.OnQuit -= SurvivalInstallerOnOnQuit;
        }

        private void SurvivalInstallerOnOnQuit()
        {
            Save();
        }

        public PlayerJson GetPlayer()
        {
            return _playerJson;
        }

        /// <summary>
        /// Acts only in the scene named "Game" with a Movement object present. It asks the builder
        /// for a free ground section in the center, stores it as the record's position, and puts
        /// the player one unit above it.
        /// </summary>
        private void SetPlayerOnFreePosition()
        {
            if (SceneManager.GetActiveScene().name == "Game")
            {
                var movementView = UnityEngine.Object.FindObjectOfType<Movement>();
                if (movementView == null)
                {
                    return;
                }

                _playerJson.Position = _builder.GetFreeSectionAir(Air.Ground, Air.Center);

                movementView.transform.position = _playerJson.Position +  Vector3.up;
            }
        }

        /// <summary>
        /// The builder is saved even in sandbox mode. Everything after the sandbox check needs
        /// _playerJson to be set.
        /// </summary>
        public void Save()
        {
            _builder.Save();
            if (SandboxEnabled)
            {
                return;
            }
            // Health, hunger and thirst keep their value and alert step. Hunger and thirst also
            // keep their regular and ad timers, which health does not have.
            _playerJson.Health.Value = _playerStatus.Health.Value;
            _playerJson.Hunger.Value = _playerStatus.Hunger.Value;
            _playerJson.Thirst.Value = _playerStatus.Thirst.Value;
            _playerJson.Health.Step = _playerStatus.Health.CurrentAlertStep;
            _playerJson.Hunger.Step = _playerStatus.Hunger.CurrentAlertStep;
            _playerJson.Thirst.Step = _playerStatus.Thirst.CurrentAlertStep;
            _playerJson.Hunger.AdvTimer = _playerStatus.Hunger.TimerAdv;
            _playerJson.Thirst.AdvTimer = _playerStatus.Thirst.TimerAdv;
            _playerJson.Hunger.Timer = _playerStatus.Hunger.Timer;
            _playerJson.Thirst.Timer = _playerStatus.Thirst.Timer;
            _playerJson.CurrentWorldTime = _worldTime.Value;
            _playerJson.TotalPlayerTime = _totalPlayerTime.Value;
            _playerManager.Save();
            _characteristicsManager.Save();
            _statisticsManager.SaveLocal();
            // Stores the running application version next to the save.
            _dataService.SetString("Save.Version", Application.version);
            // Restarts the autosave countdown, so manual and event-driven saves also delay the
            // next Tick save.
            _previous = Time.realtimeSinceStartup;
        }

        public void Load()
        {
            _playerJson = _playerManager.GetPlayerJson();
            // The sandbox path runs only when a record already existed. If the builder has no
            // saved buildings, it builds a 3x3 raft without a lottery box. Level, name and dublons
            // from the loaded data are copied after the Save call, so they reach storage on the
            // next save.
            if (SandboxEnabled && _playerJson != null)
            {
                CreateSandbox();
                if (!_builder.Load())
                {
                    CreateStartingRaft(false);
                }
                Save();
                SetPlayerOnFreePosition();
                var tmp = _playerManager.LoadData();
                if (tmp == null)
                {
                    return;
                }
                _playerJson.Level = tmp.Level;
                _playerJson.Name = tmp.Name;
                _playerJson.Dublon = tmp.Dublon;
                return;
            }
            
            // Firing unpause also runs OnPause, which backdates _previous and makes the next Tick
            // save.
            _pause.Fire(false);

            if (_playerJson != null)
            {
                // Checked on the record held before this method reloads it. A new game or a video
                // respawn drops every running process.
                if (_playerJson.RespawnType == RespawnType.NewGame || _playerJson.RespawnType == RespawnType.Video)
                {
                    _processesManager.RemoveAllProcesses();
                }
            }

            // A new player is cleared as a new game and created from scratch. Create sets world
            // time and builds the raft itself, so this path returns early.
            if (_playerManager.IsNewPlayer)
            {
                ClearAfterRespawn(RespawnType.NewGame);
                Create();
                Save();
                return;
            }
            _playerManager.Load();
            _playerJson = _playerManager.GetPlayerJson();
            // If no record can be loaded, a fresh one is created and saved. It then goes through
            // the same alive/dead checks as a loaded record.
            if (_playerJson == null)
            {
                Create();
                Save();
            }
            // A living player continues the save, and the respawn marker goes back to None. A
            // system death loads the GameOver scene and returns before positioning and time are
            // set. Any other respawn type runs Respawn.
            if (!_playerJson.IsDie)
            {
                Loading();
                _playerJson.RespawnType = RespawnType.None;
            }
            else
            {
                switch (_playerJson.RespawnType)
                {
                    case RespawnType.System:
                        _levelManager.LoadScene("GameOver");
                        return;
                    default:
                        Respawn();
                        break;
                }
            }
            // Both the continue and respawn paths reposition the player and restore world time
            // from the record.
            SetPlayerOnFreePosition();
            _worldTimeManager.SetTime(_playerJson);
        }

        /// <summary>
        /// Maximum health comes from the level table at the record's Level. A saved health of 0
        /// counts as a fresh record: full health, plus the starting hunger and thirst. An ad timer
        /// of 0 or less is reset to a full period. For example, AdvTimer 0 becomes Hunger.Period.
        /// </summary>
        private void LoadStatuses()
        {
            _playerStatus.Health.Maximum = _levels.Levels[_playerJson.Level].HitPoints;
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration();
            if (_playerJson.Health.Value == 0)
            {
                _playerJson.Health.Value = _playerStatus.Health.Maximum;
                _playerJson.Hunger.Value = _playerStatus.Hunger.Start;
                _playerJson.Thirst.Value = _playerStatus.Thirst.Start;
            }
            _playerStatus.Health.SetValue(_playerJson.Health.Value);
            _playerStatus.Hunger.SetValue(_playerJson.Hunger.Value);
            _playerStatus.Thirst.SetValue(_playerJson.Thirst.Value);
            _playerStatus.Hunger.Timer = _playerJson.Hunger.Timer;
            _playerStatus.Thirst.Timer = _playerJson.Thirst.Timer;
            _playerStatus.Health.CurrentAlertStep = _playerJson.Health.Step;
            _playerStatus.Hunger.CurrentAlertStep = _playerJson.Hunger.Step;
            _playerStatus.Thirst.CurrentAlertStep = _playerJson.Thirst.Step;
            _playerStatus.Hunger.TimerAdv = _playerJson.Hunger.AdvTimer > 0 
                ? _playerJson.Hunger.AdvTimer : _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerJson.Thirst.AdvTimer > 0 
                ? _playerJson.Thirst.AdvTimer : _playerStatus.Thirst.Period;
        }

        /// <summary>
        /// Counts a launch, restores statuses, then loads buildings, the region quest line and the
        /// interactive tutorial. If no LotteryBox is built, one is added at x 0 and the z of the
        /// saved player position, facing center.
        /// </summary>
        private void Loading()
        {
            _statisticsInc.Fire("player.gameLaunch");
            LoadStatuses();
            _builder.Load();
            _regionQuestLine.Load();
            _interactable.Load();
            if (!_builder.IsBuild("LotteryBox"))
            {
                Construction lootbox = _constructions.Find("LotteryBox");
                CreateBuilding(lootbox, 0, (int)_playerJson.Position.z, Air.Center);
            }
        }

        /// <summary>
        /// Reports the death, then applies the respawn settings for the type. Health is a fraction
        /// of the maximum the health status currently holds, truncated to int: 0.5 of 125 gives 62.
        /// Hunger and thirst are taken as absolute values.
        /// </summary>
        private void Respawn()
        {
            var type = _playerJson.RespawnType;
            _analytics.SendDeathEvent(_playerJson.Death, type);
            var respawn = _statusesSettings.GetRespawn(type);
            var healthRespawn = (int)(respawn.Health * _playerStatus.Health.Maximum);
            _playerStatus.Health.SetValue(healthRespawn);
            _playerStatus.Hunger.SetValue(respawn.Hunger);
            _playerStatus.Thirst.SetValue(respawn.Thirst);
            _playerStatus.Hunger.Timer = 0f;
            _playerStatus.Thirst.Timer = 0f;
            // Resets the ad timers to full periods and the regular timers to 0, as for a new
            // player.
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
            // The player is marked alive and flagged for the characteristic step. The world is
            // then reloaded before the respawn type's inventory clearing runs.
            _playerJson.IsDie = false;
            _playerJson.ToCharacteristic = true;
            _builder.Load();
            _regionQuestLine.Load();
            _interactable.Load();
            ClearAfterRespawn(type);
            SetPlayerOnFreePosition();
            _statisticsInc.Fire("player.gameLaunch");
            Save();
        }

        /// <summary>
        /// New game clears all inventory and chest items plus the island-arrival and traveler
        /// statistics. Free respawn clears inventory items and all chests. Video respawn clears
        /// inventory after the first 5 cells. Every type, including unlisted ones, resets the game
        /// time, enemy kill and collected-resource statistics.
        /// </summary>
        private void ClearAfterRespawn(RespawnType type)
        {
            switch (type)
            {
                case RespawnType.NewGame:
                    _scoreItemsForGameOver.ClearAllThingsInventory();
                    _scoreItemsForGameOver.ClearAllThingsChest();
                    _statisticsManager.ClearLocalEntry("island.arrived");
                    _statisticsManager.ClearLocalEntry("traveler.set.show");
                    break;
                case RespawnType.Free:
                    _scoreItemsForGameOver.ClearThingsInventory();
                    _scoreItemsForGameOver.ClearAllThingsChest();
                    break;
                case RespawnType.Video:
                    _scoreItemsForGameOver.ClearAfter5CellsInventory();
                    break;
            }
            _statisticsManager.ClearLocalEntry("player.gameTime");
            _statisticsManager.ClearLocalEntry("player.enemyKills");
            _statisticsManager.ClearLocalEntry("resource.collected.all");
        }

        /// <summary>
        /// Opens the 5-cell belt and the 15-cell backpack. Starting backpack items go into
        /// consecutive cells from the first empty one. For example, with cells 0-2 full, they take
        /// 3 and 4, and carried-over items follow from 5. If no cell is empty, index stays 0. Belt
        /// items go to the cell matching their array position.
        /// </summary>
        private void LoadSavedItems()
        {
            var belt = _containers.Cell(new Settings {Uid = "Belt", Size = 5});
            var backpack = _containers.Cell(new Settings {Uid = "Backpack", Size = 15});
            var index = 0;
            for (var i = 0; i < backpack.Storage.Cells.Length; i++)
            {
                var cell = backpack.Storage.Cells[i];
                if (cell.Thing == null)
                {
                    index = i;
                    break;
                }
            }
            foreach (var backpackIngridient in _startIngredients.Backpack)
            {
                backpack.Put(index++, backpackIngridient.Thing, backpackIngridient.Amount);
            }
            for (var i = 0; i < _startIngredients.Belt.Length; i++)
            {
                var beltIngridient = _startIngredients.Belt[i];
                belt.Put(i, beltIngridient.Thing, beltIngridient.Amount);
            }
            // Adds thatch pants to equipment cell 2 and a thatch shirt to cell 1 unless already
            // present, then refreshes the 3D clothing.
            var potato = _containers.Container(new Settings {Uid = "Equipment", Size = 15});
            var pants = _items.Get("ThatchPants");
            if (potato.Find(pants.Uid) == null)
            {
                potato.Cells[2].Put(pants, 1);
            }
            var shirt = _items.Get("ThatchShirt");
            if (potato.Find(shirt.Uid) == null)
            {
                potato.Cells[1].Put(shirt, 1);
            }
            _player3DView.UpdateCloth();
            // The record starts with an empty saved-items list. Level, name and items carry over
            // only when the loaded data has a saved-items list, while dublons carry over whenever
            // any data loads.
            _playerJson.SavedItems = new List<Ingredient>();
            var tmp = _playerManager.LoadData();
            if (tmp == null)
            {
                return;
            }
            if (tmp.SavedItems != null)
            {
                _playerJson.Level = tmp.Level;
                _playerJson.Name = tmp.Name;
                foreach (var savedItem in tmp.SavedItems)
                {
                    // Items whose uid is in the UnnecessaryThing list are dropped instead of
                    // carried into the backpack.
                    if (!UnnecessaryThing(savedItem.Thing.Uid))
                    {
                        backpack.Put(index++, new ThingType(savedItem.Thing.Uid), savedItem.Amount);
                    }
                }
            }
            _playerJson.Dublon = tmp.Dublon;
        }

        /// <summary>
        /// Does an exact, case-sensitive match against a fixed list of uids and returns true on a
        /// hit.
        /// </summary>
        private bool UnnecessaryThing(string uid)
        {
            var forRemove = new []
            {
                "PumpkinSeed", "Candle", "Pumpkin",
                "ChristmasToyStar", "ChristmasToyRed", "ChristmasToyYellow", "ChristmasToyBlue",
                "TreeCone", "Garland"
            };
            foreach (var item in forRemove)
            {
                if (item == uid)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fires only when more than 15 seconds have passed since the last save. It always adds
        /// exactly 15 to play time, whatever the real gap was. Save resets _previous, so the cycle
        /// repeats about every 15 seconds.
        /// </summary>
        public void Tick()
        {
            if (Time.realtimeSinceStartup - _previous > 15)
            {
                _statisticsAdd.Fire("player.gameTime", 15);
                Save();
                SaveUseAtlases();
            }
        }

        private void SaveUseAtlases()
        {
        }

        /// <summary>
        /// Converts raft coordinates to builder grid cells as 15 + 2 * coordinate. For example,
        /// xPos 2 and zPos 1 give X 19, Y 17, and Position (2, 0, 1). Each section gets a new GUID.
        /// </summary>
        private void CreateBuilding(Construction f, int xPos, int zPos, Air orientation)
        {
            var section = new Section
            {
                Uid = Guid.NewGuid().ToString(),
                Element = f.Uid,
                X = 15 + 2*(xPos),
                Y = 15 + 2*(zPos),
                Z = 0,
                Position = new Vector3(xPos, 0, zPos),
                Orientation = orientation,
            };

            _builder.Create(section, f);
        }

        /// <summary>
        /// Lays ThatchFoundation on raft coordinates 0-2 in both axes, which are grid cells 15, 17
        /// and 19. By default it first loads the builder and afterwards adds a LotteryBox at (0, 2)
        /// facing center. With false, it neither loads nor adds the box.
        /// </summary>
        public void CreateStartingRaft(bool withLotteryBox = true)
        {
            var wood = _constructions.Find("ThatchFoundation");
            if (withLotteryBox)
            {
                _builder.Load();
            }
            int i;
            for (i = 0; i < 3; i++)
            {
                for (var j = 0; j < 3; j++)
                {
                    CreateBuilding(wood, i, j, Air.Ground);
                }
            }

            if (!withLotteryBox)
            {
                return;
            }
            
            var lootbox = _constructions.Find("LotteryBox");
            CreateBuilding(lootbox, 0, 2, Air.Center);
        }

        /// <summary>
        /// Tutorial and map events are always reset. Quests are cleared only when replacing an
        /// existing record. The level from that record is kept for the health maximum, otherwise
        /// level 0 is used. Statuses start full, with steps and timers at zero and ad timers at
        /// full period.
        /// </summary>
        private void Create()
        {
            _interactable.Clear();
            _eventsManager.Clear();
            if (_playerJson != null)
            {
                _questManager.Clear();
            }
            _regionQuestLine.Load();
            var index = 0;
            if (_playerJson != null)
            {
                index = _playerManager.GetPlayerJson().Level;
            }
            _playerJson = _playerManager.Create();
            _playerStatus.Health.Maximum = _levels.Levels[index].HitPoints;
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration();
            _playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Start);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Start);
            _playerJson.Health = new Status {Step = 0};
            _playerJson.Hunger = new Status {Step = 0};
            _playerJson.Thirst = new Status {Step = 0};
            _playerStatus.Hunger.Timer = 0f;
            _playerStatus.Thirst.Timer = 0f;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
            // Items, world time and the starting raft are set up after the new record exists,
            // since they write into it.
            LoadSavedItems();
            _worldTimeManager.SetTime(_playerJson);
            CreateStartingRaft();
            // On the first ever launch (local count 0 and no global entry), dublons come from
            // NewGameManager.Money when it is 0 or more. It is then set to -1 so it is used only
            // once; otherwise the configured starting amount is used.
            var SaveLaunch = _statisticsManager.Get("player.gameLaunch");
            if (SaveLaunch == 0 && _statisticsManager.GetGlobalEntry("player.gameLaunch") == null)
            {
                if (NewGameManager.Money < 0)
                {
                    _playerJson.Dublon = _startIngredients.StartDublons;
                }
                else
                {
                    _playerJson.Dublon = NewGameManager.Money;
                    NewGameManager.Money = -1;
                }
                // When a global launch entry with a positive count exists, DOTween fires the
                // "Look" tutorial step after half a second.
                var stat2 = _statisticsManager.GetGlobalEntry("player.gameLaunch");
                if (stat2 != null)
                {
                    if (stat2.Count > 0)
                    {
                        _stepDone = () => _tutorialStepDone.Fire("Look");
                        DOVirtual.DelayedCall(0.5f, () => _stepDone());
                    }
                }
            }
            // Counted after the first-launch check, so that check sees the count from before this
            // launch.
            _statisticsInc.Fire("player.gameLaunch");
        }

        /// <summary>
        /// Resets the player like Create but skips quests, the region quest line, items, the raft,
        /// dublons and the launch statistic.
        /// </summary>
        private  void CreateSandbox()
        {
            _interactable.Clear();
            _eventsManager.Clear();
            var index = 0;
            if (_playerJson != null)
            {
                index = _playerManager.GetPlayerJson().Level;
            }
            _playerJson = _playerManager.Create();
            _playerStatus.Health.Maximum = _levels.Levels[index].HitPoints;
            _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration();
            _playerStatus.Health.SetValue(_playerStatus.Health.Maximum);
            _playerStatus.Hunger.SetValue(_playerStatus.Hunger.Start);
            _playerStatus.Thirst.SetValue(_playerStatus.Thirst.Start);
            _playerJson.Health = new Status {Step = 0};
            _playerJson.Hunger = new Status {Step = 0};
            _playerJson.Thirst = new Status {Step = 0};
            _playerStatus.Hunger.Timer = 0f;
            _playerStatus.Thirst.Timer = 0f;
            _playerStatus.Hunger.TimerAdv = _playerStatus.Hunger.Period;
            _playerStatus.Thirst.TimerAdv = _playerStatus.Thirst.Period;
            _worldTimeManager.SetTime(_playerJson);
        }
    }
}
