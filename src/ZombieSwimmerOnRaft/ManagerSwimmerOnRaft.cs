/*
 * Runs the state machine of a swimming zombie that arrives on a raft vehicle. ActionStart
 * dispatches on the current sequence marker to the move and attack components, and their end
 * callbacks fire the action-done signal to advance. While the zombie waits at marker 0, the
 * vehicle-moved handler reacts to the "BigRaft" points by sending changes to the vehicle,
 * releasing the zombie at a random point and finally destroying the raft. On death the zombie
 * stops attacking, plays its death animation and then becomes a pickable drop container.
 */
using System;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Survival.Ai.Vehicles;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerOnRaft
{
    public class ManagerSwimmerOnRaft : BaseEnemyManager
    {
        [Inject] private VehicleDestroy _vehicleDestroy;

        [Inject] private VehiclePause _vehiclePause;

        [Inject] private VehicleManagement _vehicleManagement;

        /// <summary>
        /// Point index at which the zombie leaves the raft, picked as 2, 3 or 4 because the int
        /// overload of Range excludes its upper bound.
        /// </summary>
        private int _randomPointToJump;

        public override void ActionStart()
        {

            // The step table is built on the first call and kept.
            if (_sequence == null)
            {
                GenerateLogic();
            }

            switch (_markerForSequence)
            {
                case 0:
                    _randomPointToJump = UnityEngine.Random.Range(2, 5);
                    // Marker 0 waits here until OnVehicleMoved reaches the chosen point.
                    _damageable.CreateEnemyMarker(false);
                    break;
                case (int) ActionZSwimmerRaft.Jump:
                    _move.StartAnimation("Jump", OnEndAnimation);
                    break;
                case (int) ActionZSwimmerRaft.Swim:
                    _move.StartAnimation((int) ActionZSwimmerRaft.Swim, OnEndAnimation);
                    // Passes a speed multiplier of 4; progress comes back through the action-done
                    // signal, not through the null callback.
                    _move.MoveToNearObject(4, null);
                    break;
                case (int) ActionZSwimmerRaft.Swim2:
                    _move.StartAnimation((int) ActionZSwimmerRaft.Swim2, OnEndAnimation);
                    _move.MoveToNearObject(4, null);
                    break;
                case (int) ActionZSwimmerRaft.Attack:
                    Debug.Log("Attack is beginning");
                    // Arms the attack's raft-destroy timer before MeleeAttack starts the loop.
                    _attack.StartTimerForNextAttack();
                    _move.StartAnimation((int) ActionZSwimmerRaft.Attack, OnEndAnimation);
                    // Passes the numbers as text, in the order range, damage, speed, followed by
                    // the marker icon.
                    _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(), _model.MarkerIcon);
                    break;
                case (int) ActionZSwimmerRaft.Die:
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case (int) ActionZSwimmerRaft.MakePickable:
                    // Turns the body into a drop container, adds a pick-up marker and stops the
                    // move component.
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        private void MakePickable()
        {
            // Switches the object to the "DropContainer" layer and disables its capsule collider,
            // then reports the enemy as destroyed.
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var capsuleCollider = _obj.GetComponent<CapsuleCollider>();
            if (capsuleCollider != null)
            {
                capsuleCollider.enabled = false;
            }

            _enemyDestroy.Fire(this);
        }

        protected override void OnDie()
        {
            ans = true;
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            // Reports Fail for the current action and awards the model's experience.
            _actionDone.Fire(GetUid, TypeEndAction.Fail);
            _addExpirience.Fire(GetModel.Exp);
        }

        protected override void OnVehicleMoved(string name, int point)
        {
            // Only the "BigRaft" vehicle is handled.
            if (!name.Equals("BigRaft"))
            {
                return;
            }

            if (point == 1)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(0.25f));
            }

            // The chosen point is 2 to 4, so it never coincides with points 1, 5, 6 or 7. The
            // zombie object is handed over, the raft pauses for 6 seconds, and Done fires only if
            // the zombie is still at marker 0.
            if (point == _randomPointToJump)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(_obj));
                _vehiclePause.Fire("BigRaft", 6f);

                if (_markerForSequence == 0)
                {
                    _actionDone.Fire(GetUid,TypeEndAction.Done);
                }
            }

            if (point == 5)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(6f));
            }

            if (point == 6)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(100f));
            }

            if (point == 7)
            {
                _vehicleDestroy.Fire("BigRaft");
            }
        }

        /// <summary>
        /// End callback for the animations above; it advances the sequence with Done.
        /// </summary>
        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid,TypeEndAction.Done);
        }

        /// <summary>
        /// Each Step is an action followed by the actions listed with it; for example, Attack lists
        /// Attack again, Die and Swim2.
        /// </summary>
        private void GenerateLogic()
        {
            _sequence = new System.Collections.Generic.List<Step>()
            {
                new Step((int) ActionZSwimmerRaft.Idle, (int) ActionZSwimmerRaft.Jump),
                new Step((int) ActionZSwimmerRaft.Jump, (int) ActionZSwimmerRaft.Swim),
                new Step((int) ActionZSwimmerRaft.Swim, (int) ActionZSwimmerRaft.Attack,
                    (int) ActionZSwimmerRaft.Idle,
                    (int) ActionZSwimmerRaft.Die),
                new Step((int) ActionZSwimmerRaft.Swim2, (int) ActionZSwimmerRaft.Attack,
                    (int) ActionZSwimmerRaft.Idle),
                new Step((int) ActionZSwimmerRaft.Attack, (int) ActionZSwimmerRaft.Attack, (int) ActionZSwimmerRaft.Die,
                    (int) ActionZSwimmerRaft.Swim2),
                new Step((int) ActionZSwimmerRaft.Die, (int) ActionZSwimmerRaft.MakePickable,
                    (int) ActionZSwimmerRaft.Idle)
            };
        }
    }
}
