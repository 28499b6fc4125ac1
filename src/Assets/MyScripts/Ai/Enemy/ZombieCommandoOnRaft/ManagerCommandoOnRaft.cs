/*
 * Drives a zombie commando that rides the raft named BigRaft, from idling on the raft through
 * jumping, swimming, climbing and attacking to dying and becoming a pickable drop. ActionStart
 * runs whichever behaviour the current sequence marker selects. Raft progress arrives in
 * OnVehicleMoved, which sends changes to the raft by point number and ends the idle step at a
 * randomly chosen point. That release and the animation-end callbacks report completion through
 * _actionDone with this enemy's Uid. The Step list from GenerateLogic is built once, on the first
 * ActionStart.
 */
using System;
using System.Collections.Generic;
using Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Vehicles;
using Survival.Signals;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieCommandoOnRaft
{
    public class ManagerCommandoOnRaft : BaseEnemyManager
    {
        [Inject] private VehicleDestroy _vehicleDestroy;
        [Inject] private VehiclePause _vehiclePause;
        [Inject] private VehicleManagement _vehicleManagement;
        /// <summary>
        /// Raft point at which the commando leaves idle. It is set in marker 0 as Random.Range(2,
        /// 5), so it is 2, 3 or 4 and never one of the points 1, 5, 6 or 7 that OnVehicleMoved
        /// handles separately.
        /// </summary>
        private int _randomPointToJump;

        #region Logic

        public override void ActionStart()
        {
            if (_sequence == null)
                GenerateLogic();
            // Any entry while dead is redirected to the death step unless the enemy is already
            // dying (4) or drowned (5), so a later callback cannot restart movement or attack on a
            // corpse.
            if (_markerForSequence != 4 && _markerForSequence != 5 && _currentHp <= 0)
                _markerForSequence = 4;
            switch (_markerForSequence)
            {
                // The jump point is rolled again each time the idle step starts, so a repeated
                // idle can leave the raft at a different point.
                case 0:
                    _randomPointToJump = Random.Range(2, 5);
                    _damageable.CreateEnemyMarker(false);
                    _move.Idle(new[]
                    {
                        _model.MovementSpeed.ToString(),
                        _model.AttackRange.ToString()
                    });
                    break;
                case 2:
                    // Jump, move, attack and die pass OnEndAnimation and report Done when their
                    // animation ends. Swim and climb pass null, so the end of those animations
                    // reports nothing.
                    _move.StartAnimation("Jump", OnEndAnimation);
                    break;
                case 1:
                    _move.StartAnimation("Swim", null);
                    _move.MoveToNearObject(4, null);
                    break;
                case 6:
                    _move.StartAnimation("Climb", null);
                    break;
                case 7:
                    _move.StartAnimation("Move", OnEndAnimation);
                    _move.MoveTo(1);
                    break;
                case 8:
                    _move.StartAnimation(3, OnEndAnimation);
                    _attack.MeleeAttack(new[]
                    {
                        _model.AttackRange.ToString(),
                        ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(),
                        "end"
                    });
                    break;
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _move.Stop();
                    _attack.Stop();
                    _move.StartAnimation(-1, null);
                    _move.StartAnimation("Die", OnEndAnimation);
                    break;
                case 5:
                    _damageable.DrownShallowly();
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        /// <summary>
        /// Turns the corpse into a drop. DropContainer is the layer ZombieSoldierWalkingMove
        /// searches with OverlapSphere, and the capsule collider is disabled only when one is
        /// present.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            CapsuleCollider collider = _obj.GetComponent<CapsuleCollider>();
            if (collider != null)
            {
                collider.enabled = false;
            }

            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Hides the health bar and keeps it from showing again, stops listening for attacks and
        /// grants the model's experience. It then runs the death step directly instead of waiting
        /// for a sequence transition.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();

            _attack.Unlisten();

            _addExpirience.Fire(GetModel.Exp);
            _markerForSequence = 4;

            ActionStart();
        }
        public override void DoDamage(float damage)
        {
            base.DoDamage(damage);
            Debug.Log("dodamage");
            // The hit animation plays only while alive, so it does not replace the Die animation
            // that OnDie starts.
            if (_currentHp > 0)
                _move.StartAnimation("GetDamage", null);
        }
        protected override void OnVehicleMoved(string name, int point)
        {
            // Each point check is independent. Because the jump point is 2 to 4, at most one of
            // these branches runs per call.
            if (!name.Equals("BigRaft")) return;
            if (point == 1)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(0.25f));
            }
            if (point == _randomPointToJump)
            {
                // At the jump point the raft gets a change that carries this enemy's object and is
                // paused with 6. If the commando is still idling, its idle step is finished here,
                // which is what ends marker 0.
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(_obj));
                _vehiclePause.Fire("BigRaft", 6);
                if (_markerForSequence == 0)
                    _actionDone.Fire(GetUid, TypeEndAction.Done);
            }
            if (point == 5)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(6));
            }
            if (point == 6)
            {
                _vehicleManagement.Fire("BigRaft", new VehiclesSpawingManager.VehicleChanges(100));
            }
            if (point == 7)
            {
                _vehicleDestroy.Fire("BigRaft");
            }
        }


        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        #endregion

        #region Generation

        private void GenerateLogic()
        {
            // The first argument of each Step is a marker value, and most of them match cases in
            // ActionStart. The list is built only once because ActionStart calls this only while
            // _sequence is null.
            _sequence = new List<Step>
            {
                new Step(0, 2, 1, 1),
                new Step(2, 1, 1, 1),
                new Step(1, 6, 1, 1),
                new Step(3, 3, 4, 6),
                new Step(4, 5, 4, 4),
                new Step(6, 7, 1, 1), //climb
                new Step(7, 8, 1, 1), //then attack
                new Step(8, 7, 1, 1)
            };
        }

        #endregion
    }
}
