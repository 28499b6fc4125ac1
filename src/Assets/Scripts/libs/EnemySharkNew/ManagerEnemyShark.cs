/*
 * Drives a shark enemy as a state machine in which the inherited _markerForSequence selects the
 * branch that ActionStart runs, and GenerateLogic builds one step entry for each marker from 0 to
 * 7. Markers 0 to 3 idle, swim to a nearby raft piece, chew it and remove it through the Builder,
 * while 4 and 5 move toward and bite the player. Markers 6 and 7 handle death and turn the corpse
 * into a pickup. The gap between raft attacks comes from GameTimer ids matched in OnEndGameTimer,
 * which then hands control to the attack component, and a pause defers that hand-off until Resume.
 * StartEnemy resets the marker to 0 and gives the uid to the attack and move components before the
 * first ActionStart.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Signals;
using Acme.Utils;
using Adrvertise;
using Construct.Controllers;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Installers;
using Save;
using Statistics.Signals;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.EnemyShark
{
    public class ManagerEnemyShark : BaseEnemyManager
    {
        [Inject] private StatisticEvent _statisticEvent;  
        [Inject] private StatisticsInc _statisticsInc;

        [Inject] private Statistics.StatisticsManager _statistics;
        [Inject] private global::Survival.Signals.EventMessage _eventMessage;
        [Inject] private Builder _builder;
        [Inject] private global::Survival.Controllers.PlayerManager _playerManager;
        
        [Inject] private global::Survival.Ai.EnemySpawingManager _enemySpawingManager;
        [Inject] private AnalyticsRaft _analyticsRaft;
        [Inject] private global::Survival.Signals.PlayerOnIsland _playerOnIsland;
        [Inject] private GameTimer _gameTimer;
        [Inject] private EndGameTimer _endGameTimer;
        [Inject] private SharkAttacked _sharkAttacked;
        

        /// <summary>
        /// Duration handed to _damageable.RestoreHP, and also the divisor that splits the missing
        /// health into per-tick amounts.
        /// </summary>
        private const float TIME_TO_RESTORE_HEALTH = 5f;
        /// <summary>
        /// Health captured when regeneration starts, so each tick heals a fixed share of the gap at
        /// that moment rather than of the shrinking current gap.
        /// </summary>
        private float _fixedHP = 0;

        private bool _newPlayer;

        /// <summary>
        /// The random gap between raft attacks runs from 240 to 420 inclusive, in GameTimer units.
        /// </summary>
        private const int MIN_DELAY_NEXT_ATTACK = 240;
        private const int MAX_DELAY_NEXT_ATTACK = 420;
        /// <summary>
        /// Shorter gap used after the shark has removed a raft piece (marker 3).
        /// </summary>
        private const int DELAY_ATTACK_IF_PLAYER_FOOL = 180;

        /// <summary>
        /// Id of the pending GameTimer; 0 or less means none is pending, which is the condition
        /// StartTimerNextAttack checks.
        /// </summary>
        private int _timerNextAttack = 0;
        /// <summary>
        /// Raft piece chosen in marker 1. It is null when nothing was found or after an attack
        /// ends, and marker 4 checks it to decide whether a raft attack needs cleaning up.
        /// </summary>
        private GameObject _target;
        
        private bool _isPlayerOnIsland = false;
        private bool _isPause = false;
        /// <summary>
        /// Set when the attack timer fires during a pause, so that Resume can reschedule it.
        /// </summary>
        private bool _needAttack = false;

        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            // Retreat condition: still alive, at or below 80% of max health, and chewing the raft
            // (marker 2). With MaxHP 100, dropping to 80 triggers it and 81 does not. RestoreHP
            // also calls DoDamage with negative amounts, so healing ticks pass through this check
            // too.
            if (_currentHp > 0 && _currentHp <= _model.MaxHP * 0.8 && _markerForSequence == 2)
            {
                _attack.Stop();
                _enemyDestroy.Fire(this);
                _actionDone.Fire(GetUid, TypeEndAction.Fail);
                _statisticsInc.Fire("Shark.SailAway");
                _eventMessage.Fire("SharkAttack", global::Survival.Windows.EventMessageType.Finish);
                // Ignored if an attack timer is already pending.
                StartTimerNextAttack(GetRandomAttackTime());
                _sharkAttacked.Fire(false);

                _analyticsRaft.SharkAwayOfRaft();
                _target = null;
            }
        }

        public override void ActionStart()
        {
            // Only the first call registers the timer listener and builds the steps, so repeated
            // calls add no duplicate listeners.
            if (_sequence == null)
            {
                _endGameTimer.Listen(OnEndGameTimer);
                GenerateLogic();
            }

            _newPlayer = CheckNewPlayer();
            
            switch (_markerForSequence)
            {
                case 0:
                    _damageable.DestroyEnemyMarker();
                    StartRestoreHP();
                    // The tutorial flag travels as a second string to the move component. New
                    // players and sandbox games never get a raft attack scheduled here.
                    _move.Idle(_model.MovementSpeed.ToString(), _newPlayer ? "newplayer" : string.Empty);
                    if (!_newPlayer && !SaveGameManager.SandboxEnabled)
                    {
                        StartTimerNextAttack(GetRandomAttackTime());
                    }

                    break;
                case 1:
                    // The raft attack is abandoned while the player stands on an island.
                    if (_isPlayerOnIsland)
                    {
                        _actionDone.Fire(GetUid, TypeEndAction.Fail);
                        return;
                    }

                    StartRestoreHP();
                    // A null target skips the attack signals; later steps tolerate null, since
                    // RaftDestroy returns early and marker 4 skips its cleanup.
                    _target = _move.MoveToNearObject(5);
                    if (_target != null)
                    {
                        _analyticsRaft.SharkRaftAttack();
                        _sharkAttacked.Fire(true);
                        _enemyCreate.Fire(this);
                    }
                    
                    break;
                case 2:
                    if (_isPlayerOnIsland)
                    {
                        _actionDone.Fire(GetUid, TypeEndAction.Fail);
                        return;
                    }
                    _damageable.CreateEnemyMarker(true);
                    // SharkEvent fires the start statistics and message and returns the "normal"
                    // mode, which starts SharkAttack's raft countdown.
                    _attack.MeleeAttack(SharkEvent());
                    break;
                // Removes the chewed piece, reports success and schedules the next attack with the
                // shorter fixed delay.
                case 3:
                    _attack.Stop();
                    _enemyDestroy.Fire(this);
                    RaftDestroy(_target);
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
                    
                    StartTimerNextAttack(DELAY_ATTACK_IF_PLAYER_FOOL);
                    _target = null;
                    break;
                case 4:
                    // A raft target that is still held means a raft attack was left unfinished, so
                    // its enemy registration and the attacked signal are cleared first.
                    if (_target != null)
                    {
                        _enemyDestroy.Fire(this);
                        _sharkAttacked.Fire(false);
                    }
                    
                    StartRestoreHP();
                    _move.MoveTo(3);
                    break;
                case 5:
                    // Damage and attack speed travel as strings; SharkAttack parses them back with
                    // int.Parse and float.Parse.
                    _attack.MeleeAttack("player", ScoreDamage().ToString(), _model.AttackSpeed.ToString());
                    break;
                case 6:
                    // Death: regeneration, the marker, the attack and movement all stop before the
                    // death animation starts.
                    _damageable.StopRestoreHP();
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.Stop();
                    _move.StartAnimation(1);
                    break;
                case 7:
                    // Last step: the corpse becomes a pickup, and the end-timer listener
                    // registered on the first ActionStart is removed.
                    _damageable.StopRestoreHP();
                    _damageable.CreateMarkerForPickUp();
                    MakePickable();
                    _move.Stop();
                    _attack.Stop();
                    _endGameTimer.Unlisten(OnEndGameTimer);
                    break;
            }
        }

        /// <summary>
        /// Keeps at most one pending attack timer: while _timerNextAttack is positive, new requests
        /// are dropped, so a random delay already set by DoDamage is not replaced by later calls.
        /// </summary>
        private void StartTimerNextAttack(int delayForNextAttack)
        {
            if (_timerNextAttack <= 0)
            {
                _timerNextAttack = _gameTimer.StartWithoutSave(delayForNextAttack);
            }
        }

        /// <summary>
        /// GameTimer reports every finished timer here, so foreign ids are ignored. Marker 6 and
        /// above means the shark is dead and no attack starts; otherwise SharkAttack arms its
        /// one-second notice, which it reports through EnemyActionDone.
        /// </summary>
        private void OnEndGameTimer(int id)
        {
            if (id != _timerNextAttack)
            {
                return;
            }

            _timerNextAttack = 0;
            if (_attack != null && _markerForSequence < 6)
            {
                if (_isPause)
                {
                    _needAttack = true;
                    return;
                }
                
                _attack.StartTimerForNextAttack();
            }
        }

        public override void Pause()
        {
            base.Pause();
            _isPause = true;
        }
        
        public override void Resume()
        {
            base.Resume();
            _isPause = false;

            // A timer that fired during the pause is rescheduled with a delay of 1 instead of
            // firing immediately.
            if (_needAttack)
            {
                _needAttack = false;
                StartTimerNextAttack(1);
            }
        }

        public override void StartEnemy()
        {
            // Island changes are tracked from the start so that markers 1 and 2 can abort.
            _playerOnIsland.Listen(OnPlayerOnIsland);

            _markerForSequence = 0;
            ans = false;
            _damageable.SetModel(_model);
            _attack.SetUid(GetUid);
            _move.SetUid(GetUid);
            ActionStart();
        }

        /// <summary>
        /// True only for a player with saved data who has not finished the tutorial.
        /// </summary>
        private bool CheckNewPlayer()
        {
            return _playerManager.GetPlayerJson() != null
                   && !Quests.EventQuestStarter.TutorialDone;
        }

        /// <summary>
        /// Enables the drop container and moves the object onto the DropContainer layer so it can
        /// be collected, then unregisters it as an active enemy.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            _enemyDestroy.Fire(this);
        }

        protected override void OnDie()
        {
            ans = true;
            // Hides the health bar and blocks it from reappearing. Marker 6 is then forced and
            // ActionStart runs directly, without waiting for a step transition, and the spawn
            // manager restarts the shark.
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _analyticsRaft.SharkKilled();
            _attack.Unlisten();

            // Unlisten may throw if the handler is not registered; the error is logged and death
            // handling continues.
            try
            {
                _playerOnIsland.Unlisten(OnPlayerOnIsland);
            }
            catch (Exception)
            {
                Debug.LogError("[ManagerEnemyShark] _playerOnIsland does not contain OnPlayerOnIslnad");
            }
            _markerForSequence = 6;
            ActionStart();
            _enemySpawingManager.SharkRestart();
        }

        private void OnPlayerOnIsland(bool cond, global::Survival.Islands.Data.Index index)
        {
            _isPlayerOnIsland = cond;
        }

        private void StartRestoreHP()
        {
            // Regeneration starts only when the shark is damaged, and it remembers the health at
            // that moment.
            if (_currentHp < _model.MaxHP)
            {
                _fixedHP = _currentHp;
                _damageable.RestoreHP(TIME_TO_RESTORE_HEALTH, RestoreHP);
            }
        }

        /// <summary>
        /// Healing is applied as negative damage. Each tick adds (MaxHP - _fixedHP) / 5, so with
        /// MaxHP 100 and 40 health at the start, each tick heals 12. The final call heals a full
        /// MaxHP.
        /// </summary>
        private void RestoreHP(bool endRestore)
        {
            if (endRestore)
            {
                DoDamage(-_model.MaxHP);
            }
            else
            {
                DoDamage(-(_model.MaxHP - _fixedHP) / TIME_TO_RESTORE_HEALTH);
            }
        }

        private void RaftDestroy(GameObject target)
        {
            // Statistics, messages and the attack-ended signal fire even without a target; the
            // piece is removed only if the target carries a ConstructionInstance.
            _statisticsInc.Fire("shark.destroyBuild");
            _eventMessage.Fire("SharkAttack", global::Survival.Windows.EventMessageType.Finish);
            _eventMessage.Fire("SharkDestroy", global::Survival.Windows.EventMessageType.Timer);
            _sharkAttacked.Fire(false);

            if (target == null)
            {
                return;
            }

            var instance = target.GetComponent<Construct.Model.ConstructionInstance>();

            if (instance == null)
            {
                return;
            }

            _builder.RemoveObject(instance.Uid);
            _analyticsRaft.SharkDestructPieceOfRaft();
        }

        private int GetRandomAttackTime()
        {
            // Random.Range with ints excludes its upper bound, hence the +1 that makes 420
            // reachable.
            var r = Random.Range(MIN_DELAY_NEXT_ATTACK, MAX_DELAY_NEXT_ATTACK+1);
            return r;
        }
        
        private string SharkEvent() 
        {
            _statisticsInc.Fire("shark.event");
            _eventMessage.Fire("SharkAttack", global::Survival.Windows.EventMessageType.Start);
            return "normal";
        }

        private void GenerateLogic()
        {
            // One entry per marker handled in ActionStart, from 0 to 7. Markers 6 and 7 are the
            // only ones with -1 as the third argument, and 7 also has -1 as its second.
            _sequence = new List<Step>
            {
                new Step(
                    0, 
                    1, 
                    0, 
                    4
                ),
                
                new Step(
                    1, 
                    2, 
                    0, 
                    4
                ),
                
                new Step(
                    2, 
                    3, 
                    0
                ),
                
                new Step(
                    3, 
                    0, 
                    0
                ),
                
                new Step(
                    4, 
                    5, 
                    0, 
                    4
                ),
                
                new Step(
                    5, 
                    4, 
                    0
                ),
                
                new Step(
                    6, 
                    7, 
                    -1
                ),
                
                new Step(
                    7, 
                    -1, 
                    -1
                )
            };
        }
    }
}
