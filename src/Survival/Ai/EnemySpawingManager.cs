/*
 * Zenject calls Initialize, which subscribes to the game signals, spawns the shark and starts the
 * first raid wait; Dispose drops the subscriptions. GameTimer hands out waits as ids, and
 * OnEndGameTimer tells the shark wait from the raid wait by id. Models are chosen by their manager
 * type through GetModels. CreateRaft builds both the tutorial raft and the raids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Signals;
using Acme.Utils;
using Construct.Controllers;
using Installers;
using Quests;
using Quests.Signals;
using Save;
using Survival.Ai.Enemy;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Enemy.Models;
using Survival.Ai.Vehicles;
using Survival.Islands.Data.Enemies;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Survival.Ai
{
    // Spawns the enemies of the open sea: the shark that circles the raft (again after it is killed),
    // the tutorial zombie on the "Raft" (quest 6, whose messages are "Tutorial06.*") and the zombie rafts ("BigRaft").
    public class EnemySpawingManager : IInitializable, IDisposable
    {
        private const string TUTORIAL_QUEST = "Quest6";
        private const string TUTORIAL_RAFT = "Raft";
        private const string ZOMBIE_RAFT = "BigRaft";

        private const float SHARK_SPAWN_DISTANCE = 10f;
        private const float SHARK_DEPTH = -0.5f;
        /// <summary>
        /// The wait for a shark to return after a kill.
        /// </summary>
        private const int SHARK_RESTART_DELAY = 180;
        private const int MIN_DELAY_RAID = 600;
        /// <summary>
        /// The raid wait is drawn from MIN to MAX inclusive; the +1 below is needed because
        /// Random.Range with ints excludes its upper bound.
        /// </summary>
        private const int MAX_DELAY_RAID = 900;
        private const int MAX_RAIDERS = 3;
        private const float PASSENGER_STEP = 1.2f;
        private const float PASSENGER_HEIGHT = 0.2f;

        private readonly EnemyFabric _fabric;
        private readonly VehiclesSpawingManager _vehicles;
        private readonly EnemyModels _models;
        private readonly Managers _managers;
        private readonly Builder _builder;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly PlayerOnIsland _playerOnIsland;
        private readonly QuestStepStart _questStepStart;
        private readonly TutorialDone _tutorialDone;
        private readonly Pause _pause;

        /// <summary>
        /// Null between a kill (SharkRestart) or a replacement and the next spawn; CreateShark does
        /// nothing while it is set.
        /// </summary>
        private IEnemyManager _shark;
        /// <summary>
        /// _sharkTimer and _raidTimer hold the id of a running wait, or 0 when none runs.
        /// </summary>
        private int _sharkTimer;
        private int _raidTimer;
        private bool _isPlayerOnIsland;
        /// <summary>
        /// True when the current shark was made before the tutorial was known to be done;
        /// OnTutorialDone replaces only such a shark.
        /// </summary>
        private bool _sharkIdlesForNewPlayer;

        public EnemySpawingManager(EnemyFabric fabric, VehiclesSpawingManager vehicles, EnemyModels models,
            Managers managers, Builder builder, GameTimer gameTimer, EndGameTimer endGameTimer,
            PlayerOnIsland playerOnIsland, QuestStepStart questStepStart, TutorialDone tutorialDone, Pause pause)
        {
            _fabric = fabric;
            _vehicles = vehicles;
            _models = models;
            _managers = managers;
            _builder = builder;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _playerOnIsland = playerOnIsland;
            _questStepStart = questStepStart;
            _tutorialDone = tutorialDone;
            _pause = pause;
        }

        public void Initialize()
        {
            _endGameTimer.Listen(OnEndGameTimer);
            _playerOnIsland.Listen(OnPlayerOnIsland);
            _questStepStart.Listen(OnQuestStepStart);
            _tutorialDone.Listen(OnTutorialDone);
            _pause.Listen(OnGamePause);

            CreateShark();
            StartRaidTimer();
        }

        public void Dispose()
        {
            _endGameTimer.Unlisten(OnEndGameTimer);
            _playerOnIsland.Unlisten(OnPlayerOnIsland);
            _questStepStart.Unlisten(OnQuestStepStart);
            _tutorialDone.Unlisten(OnTutorialDone);
            _pause.Unlisten(OnGamePause);
        }

        public void SharkRestart()
        {
            _shark = null;
            // A restart while a wait already runs keeps that wait, so several kills do not stack
            // waits.
            if (_sharkTimer <= 0)
            {
                _sharkTimer = _gameTimer.StartWithoutSave(SHARK_RESTART_DELAY);
            }
        }

        private void CreateShark()
        {
            if (_shark != null)
            {
                return;
            }

            // Only the first model with a Shark manager is used.
            var model = GetModels(TypeManager.Shark).FirstOrDefault();
            if (model == null)
            {
                Debug.LogError("[EnemySpawingManager] no enemy model with a Shark manager");
                return;
            }

            // A random point on a circle around the origin, 10 beyond the builder's recommended
            // distance and just below the surface; for example, a distance of 20 gives a radius of
            // 30.
            var angle = Random.Range(0f, 2f * Mathf.PI);
            var radius = _builder.GetRecommenedDistance() + SHARK_SPAWN_DISTANCE;
            var point = new Vector3(Mathf.Cos(angle) * radius, SHARK_DEPTH, Mathf.Sin(angle) * radius);
            // A yaw of minus the angle faces along the circle; for example, at angle 0 the point
            // is (r, y, 0) and a yaw of 0 faces +z, the tangent there.
            var heading = new Vector3(0f, -angle * Mathf.Rad2Deg, 0f);
            _shark = _fabric.Create(model.Index, point, heading);
            // Read at spawn time; a shark made before the tutorial counts as done is marked for
            // replacement.
            _sharkIdlesForNewPlayer = !EventQuestStarter.TutorialDone;
        }

        // A shark made while the player still counted as new only circles (the end of the tutorial is known at the
        // first statistic after the quests load): once it is known, a shark that times its attacks takes its place.
        private void OnTutorialDone()
        {
            if (!_sharkIdlesForNewPlayer || _shark == null)
            {
                return;
            }

            // The old shark is destroyed and _shark cleared first; otherwise CreateShark would
            // return at once.
            _fabric.Destroy(_shark.GetObject, false);
            _shark = null;
            CreateShark();
        }

        private void OnQuestStepStart(string quest, int step)
        {
            // Only the first step (0) of the tutorial quest, and never in sandbox mode.
            if (quest != TUTORIAL_QUEST || step != 0 || SaveGameManager.SandboxEnabled)
            {
                return;
            }

            // Take(1) gives a single tutorial zombie, the first model found; if none is found,
            // CreateRaft returns without making a raft.
            CreateRaft(TUTORIAL_RAFT, GetModels(TypeManager.ZombieTutorial).Take(1).ToList());
        }

        private void StartRaidTimer()
        {
            _raidTimer = _gameTimer.StartWithoutSave(Random.Range(MIN_DELAY_RAID, MAX_DELAY_RAID + 1));
        }

        private void Raid()
        {
            // No raid before the tutorial is done, in sandbox mode, or while the player is on an
            // island; OnEndGameTimer still starts the next wait.
            if (!EventQuestStarter.TutorialDone || SaveGameManager.SandboxEnabled || _isPlayerOnIsland)
            {
                return;
            }

            var raiders = GetModels(TypeManager.ZombieSwimmerOnRaft, TypeManager.ZombieCommandoOnRaft);
            if (raiders.Count == 0)
            {
                return;
            }

            var passengers = new List<EnemyModel>();
            // One to three raiders, drawn with repeats from the swimmer and commando models.
            var count = Random.Range(1, MAX_RAIDERS + 1);
            for (var i = 0; i < count; i++)
            {
                passengers.Add(raiders[Random.Range(0, raiders.Count)]);
            }

            CreateRaft(ZOMBIE_RAFT, passengers);
        }

        private void CreateRaft(string vehicle, List<EnemyModel> passengers)
        {
            // At most one raft of each vehicle name is in the game at a time.
            if (passengers.Count == 0 || _vehicles.IsVehicleAlreadyInGame(vehicle))
            {
                return;
            }

            var raft = _vehicles.CreateRaft(vehicle);
            for (var i = 0; i < passengers.Count; i++)
            {
                // Passengers stand in a row centred on the raft, 1.2 apart; for example, three get
                // x = -1.2, 0 and 1.2, and two get -0.6 and 0.6.
                var place = new Vector3((i - (passengers.Count - 1) / 2f) * PASSENGER_STEP, PASSENGER_HEIGHT, 0f);
                // Each enemy is made at its local place and then handed to the raft with that same
                // place; an enemy the fabric fails to make is skipped, and the raft still sails.
                var enemy = _fabric.Create(passengers[i].Index, place, Vector3.zero);
                if (enemy != null)
                {
                    raft.SetPassenger(enemy.GetObject, place);
                }
            }

            raft.StartMove();
        }

        private List<EnemyModel> GetModels(params TypeManager[] types)
        {
            // First the uids of the enemy managers of the asked types, then the models whose Index
            // uid is among them, in the models' own order; models without an Index are skipped.
            var uids = _managers.GetEnemiesManagers()
                .Where(m => types.Contains(m.Manager))
                .Select(m => m.Uid)
                .ToList();
            return _models.GetAll().Where(m => m.Index != null && uids.Contains(m.Index.Uid)).ToList();
        }

        private void OnEndGameTimer(int id)
        {
            // A wait id that belongs to neither field is ignored. The matching field is zeroed
            // before acting, so SharkRestart can start a new wait.
            if (id == _sharkTimer)
            {
                _sharkTimer = 0;
                CreateShark();
            }
            else if (id == _raidTimer)
            {
                _raidTimer = 0;
                Raid();
                // The wait is started again after every expiry, even when Raid spawned nothing.
                StartRaidTimer();
            }
        }

        // The enemies alive when the game pauses (the map, an island trip) stop, and go on when it ends.
        private void OnGamePause(bool isPause)
        {
            // ToList copies the managers first, so a change to the dictionary during Pause or
            // Resume cannot break the loop.
            foreach (var enemy in _fabric.GetManagers().Values.ToList())
            {
                if (isPause)
                {
                    enemy.Pause();
                }
                else
                {
                    enemy.Resume();
                }
            }
        }

        private void OnPlayerOnIsland(bool onIsland, Islands.Data.Index index)
        {
            // Only the flag is kept, for Raid; the island index is not used.
            _isPlayerOnIsland = onIsland;
        }
    }
}
