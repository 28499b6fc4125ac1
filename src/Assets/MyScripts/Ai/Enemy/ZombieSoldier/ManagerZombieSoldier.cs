/*
 * Runs a zombie soldier that idles until it sees the player, then chases, attacks in melee, dies
 * and leaves a pickable drop. ActionStart starts the animation and the mover or attacker call that
 * the current sequence marker selects. Completion flows back through _actionDone: Done from
 * DoAction1, Fail from DoAction2, or AddAction when the swimming state changes. OnPlayerSwimming
 * tracks whether the player is in water and, depending on the marker, cuts the idle or chase step
 * short. GenerateLogic runs once, on the first ActionStart, and it also creates the enemy marker
 * and subscribes to swimming.
 */
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class ManagerZombieSoldier : BaseEnemyManager
    {
        [Inject] protected Swimming _swimmingSignal;

        /// <summary>
        /// Last value reported by the Swimming signal. It is passed to the mover as a string so
        /// that SoldierMove can stop the chase when both the zombie and the player are in water.
        /// </summary>
        protected bool _playerInWater;

        /// <summary>
        /// Guards OnDie so that experience and the death step run only once per enemy.
        /// </summary>
        private bool _isDie;

        #region Logic

        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();

            // Skips all behaviour once the enemy's object is gone.
            if (GetObject == null)
                return;

            Debug.Log("marker=" + _markerForSequence); 
            
            switch (_markerForSequence)
            {
                case 0:
                    _move.StartAnimation("Idle", DoAction1);
                    // SoldierMove.Idle parses these in order: speed, attack distance, player in
                    // water. bool.ToString gives True or False, which bool.Parse reads back.
                    _move.Idle(new[]
                    {
                        _model.MovementSpeed.ToString(),
                        _model.AttackRange.ToString(),
                        _playerInWater.ToString()
                    });
                    break;
                case 1:
                    _move.StartAnimation("Move", DoAction1);
                    // With SoldierMove, DoAction2 is the start-attack callback, so reaching attack
                    // range reports Fail, while the end of the Move animation reports Done.
                    _move.MoveTo(1, DoAction2);
                    break;
                case 2:
                    _attack.StartAnimation("Attack", DoAction1);
                    // The argument order matches SoldierAttack.MeleeAttack: range, attacks per
                    // second, damage.
                    _attack.MeleeAttack(new[] {_model.AttackRange.ToString(), _model.AttackSpeed.ToString(), ScoreDamage().ToString()});
                    break;
                case 3:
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

        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            _move.StartAnimation("GetDamage", null);

            // A hit while idling skips the chase and goes straight to the attack step.
            if (_markerForSequence == 0)
            {
                _markerForSequence = 2;
                ActionStart();
            }
        }

        protected override void OnDie()
        {
            if (_isDie)
                return;
            _isDie = true;
            
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();

            _attack.Unlisten();

            if (_swimmingSignal.HasHandler)
                _swimmingSignal.Unlisten(OnPlayerSwimming);

            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = 3;
            ActionStart();
        }

        protected void DoAction2()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
        }

        protected virtual void DoAction1()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        protected void OnPlayerSwimming(bool swimming)
        {
            _playerInWater = swimming;
            // Marker 0 reports AddAction when the player leaves the water. Marker 1 ends the chase
            // as Done when the player enters the water. Marker 5 is handled only in the walking
            // subclass's ActionStart, and it ends with Fail when the player enters the water.
            switch (_markerForSequence)
            {
                case 0:
                    if (!_playerInWater)
                        _actionDone.Fire(GetUid, TypeEndAction.AddAction);
                    break;
                case 1:
                    if (_playerInWater)
                        DoAction1();
                    break;
                case 5:
                    if (_playerInWater)
                        DoAction2();
                    break;
            }
        }

        #endregion

        #region Generation

        protected virtual void GenerateLogic()
        {
            _damageable.CreateEnemyMarker(false);
            _swimmingSignal.Listen(OnPlayerSwimming);

            _sequence = new List<Step>
            {
                new Step(0, 1, 0, 0),
                new Step(1, 0, 2),
                new Step(2, 1, 1),
                new Step(3, 4, 0),
                new Step(4, -1, -1, -1),
            };
        }

        #endregion
    }
}
