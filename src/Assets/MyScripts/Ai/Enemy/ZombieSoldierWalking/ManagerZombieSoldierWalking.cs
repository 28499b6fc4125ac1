/*
 * Zombie soldier variant that walks to nearby drops when it is left idle too long. It reuses the
 * soldier's steps and adds marker 5, a walk through MoveToNearObject that reports Fail when it
 * ends. A game timer, restarted on each idle start and each Done, drives EndTimer. If the enemy is
 * still idling when its timer ends, the idle step reports Fail; otherwise the timer is restarted
 * with 12. The end-timer subscription is added in GenerateLogic and removed on death, or on any
 * timer end after the object is gone or when the active scene is not Game.
 */
using System.Collections.Generic;
using Acme.Utils;
using DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier;
using Installers;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking
{
    public class ManagerZombieSoldierWalking : ManagerZombieSoldier
    {
        [Inject] private GameTimer _gameTimer;
        [Inject] private EndGameTimer _endTimer;

        /// <summary>
        /// Id of the most recent timer this enemy started. Ends of other timers are ignored.
        /// </summary>
        private int _timerId;
        /// <summary>
        /// Keeps Listen and Unlisten from subscribing or unsubscribing EndTimer twice.
        /// </summary>
        private bool _isListen;

        #region Logic

        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();

            if (GetObject == null)
                return;

            Debug.Log("marker=" + _markerForSequence);

            switch (_markerForSequence)
            {
                case 0:
                    // Each idle start begins a new timer of 10 and replaces the stored id, so only
                    // that timer can end the idle step.
                    _timerId = _gameTimer.Start(10, true, false);
                    _move.StartAnimation("Idle", DoAction1);
                    _move.Idle(new[]
                    {
                        _model.MovementSpeed.ToString(),
                        _model.AttackRange.ToString(),
                        _playerInWater.ToString()
                    });
                    break;
                case 1:
                    _move.StartAnimation("Move", DoAction1);
                    _move.MoveTo(1, DoAction2);
                    break;
                case 2:
                    _attack.StartAnimation("Attack", DoAction1);
                    _attack.MeleeAttack(new[] { _model.AttackRange.ToString(), _model.AttackSpeed.ToString(), ScoreDamage().ToString() });
                    break;
                case 5:
                    _move.StartAnimation("Move", DoAction1);
                    // Walk toward a random drop. DoAction2 reports Fail when the walk finishes,
                    // whether the zombie got back or timed out.
                    _move.MoveToNearObject(0.4f, DoAction2);
                    break;
                case 3:
                    // The enemy stops listening for timer ends before dying, so EndTimer cannot
                    // fire Fail for a dead enemy.
                    Unlisten();
                    _move.Stop();
                    _attack.Stop();
                    _damageable.DestroyEnemyMarker();
                    _damageable.StartDieAnimation("Die", 0.75f, DoAction1);
                    break;
                case 4:
                    MakeDropContainer();
                    _damageable.CreateMarkerForPickUp();
                    break;
            }
        }

        protected override void DoAction1()
        {
            base.DoAction1();
            // Every completed step restarts the timer, so the idle timeout counts from the last
            // Done.
            _timerId = _gameTimer.Start(10, true, false);
        }

        #endregion

        #region Generation

        /// <summary>
        /// Repeats the base setup instead of calling it, and adds the timer subscription and the
        /// Step for marker 5.
        /// </summary>
        protected override void GenerateLogic()
        {
            Listen();
            _damageable.CreateEnemyMarker(false);
            _swimmingSignal.Listen(OnPlayerSwimming);

            _sequence = new List<Step>
            {
                new Step(0, 1, 5, 0),
                new Step(1, 0, 2),
                new Step(2, 1, 1),
                new Step(3, 4, 0),
                new Step(4, -1, -1, -1),
                new Step(5, 1, 0)
            };
        }

        #endregion
        
        private void Listen()
        {
            if (_isListen) return;
            _endTimer.Listen(EndTimer);
            _isListen = true;
        }

        private void Unlisten()
        {
            if (!_isListen) return;
            _endTimer.Unlisten(EndTimer);
            _isListen = false;
        }
        
        private void EndTimer(int timerId)
        {
            // Timer ends can arrive after the enemy is destroyed or outside the Game scene. In
            // that case the subscription is dropped.
            if (_obj == null || this == null ||
                UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Game")
            {
                Unlisten();
                return;
            }

            if (_timerId != timerId)
                return;

            // When the enemy is not idle, it checks again later with a timer of 12.
            if (_markerForSequence != 0)
            {
                _timerId = _gameTimer.Start(12, true, false);
                return;
            }

            _actionDone.Fire(GetUid, TypeEndAction.Fail);
        }
    }
}
