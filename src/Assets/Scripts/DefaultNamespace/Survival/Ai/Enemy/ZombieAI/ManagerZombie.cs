/*
 * Scripts one zombie encounter as a sequence of steps on top of BaseEnemyManager. ActionStart runs
 * the step chosen by _markerForSequence: idle, two animations, a swim toward a target, a melee
 * attack, a death animation, and finally turning the body into a pickable drop. Completion is
 * reported by firing _actionDone from animation callbacks, from OnLookAt, or from OnDie. Raft
 * signals gate the start: step 0 ends only after the raft has reached point 1 and a look-at event
 * arrives. Raft point 2 destroys the raft.
 */
using System;
using System.Collections.Generic;
using Markers.Models;
using UnityEngine;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using Survival.Ai.Vehicles;
using DG.Tweening;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    public class ManagerZombie : BaseEnemyManager
    {
        
        [Inject] private VehicleDestroy _vehicleDestroy;
        [Inject] private VehiclePause _vehiclePause;
        [Inject] private VehicleManagement _vehicleManagement;
        [Inject] private global::Survival.Signals.EventMessage _eventMessage;
        [Inject] private PlayerLookAt _lookAt;


        private bool _isArrived;

        public override void ActionStart()
        {
            // The step list is built lazily the first time ActionStart runs.
            if (_sequence == null)
            {
                GenerateLogic();
            }

            switch (_markerForSequence)
            {
                case 0:
                     _eventMessage.Fire("Tutorial06.02", EventMessageType.Start);
                    _move.Idle();
                    break;
                case 1:
                    _move.StartAnimation(1, OnEndAnimation);
                    break;
                case 2:
                    _move.StartAnimation(2, OnEndAnimation);
                    _move.MoveTo(4);
                    break;
                case 3:
                    _eventMessage.Fire("Tutorial06.03", EventMessageType.Start);
                    Debug.Log("Attack is beginning");
                    _damageable.DestroyEnemyMarker();
                    _damageable.CreateEnemyMarker(true);
                    _move.StartAnimation(3, OnEndAnimation);
                    // Attack settings travel as strings in the order range, damage, attack speed,
                    // icon. Each is produced with ToString here and must parse back on the
                    // receiving side.
                    _attack.MeleeAttack(_model.AttackRange.ToString(), ScoreDamage().ToString(),
                        _model.AttackSpeed.ToString(), _model.MarkerIcon);
                    break;
                // OnDie sets the marker to 4 and runs this case directly.
                case 4:
                    _damageable.DestroyEnemyMarker();
                    _attack.Stop();
                    _move.StartAnimation(4, OnEndAnimation);
                    break;
                case 5:
                    _eventMessage.Fire("Tutorial06.04", EventMessageType.Start);
                    MakePickable();
                    _damageable.CreateMarkerForPickUp();
                    _move.Stop();
                    break;
            }
        }

        /// <summary>
        /// Acts only while waiting in step 0 after the raft has arrived. It reports step 0 done
        /// after a one-second delay and pauses the raft for 6. It then unsubscribes, so once a call
        /// has been accepted no later look-at events reach it.
        /// </summary>
        private void OnLookAt(Vector3 position, float time)
        {
            Debug.Log($"marker={_markerForSequence}");
            if (_markerForSequence != 0 || !_isArrived) return;

            DOVirtual.DelayedCall(1, () => { _actionDone.Fire(GetUid, TypeEndAction.Done); });
            _vehiclePause.Fire("Raft", 6);
            _lookAt.Unlisten(OnLookAt);
        }

        public override void StartEnemy()
        {
            base.StartEnemy();
            // Subscribed at start so that look-at events fired during idling are heard; OnLookAt
            // removes itself.
            _lookAt.Listen(OnLookAt);
        }

        /// <summary>
        /// Enables the drop container, moves the body to the DropContainer layer and disables its
        /// capsule collider, then fires _enemyDestroy with this manager.
        /// </summary>
        private void MakePickable()
        {
            _dropContainer.enabled = true;
            _obj.layer = LayerMask.NameToLayer("DropContainer");
            var tempCol = _obj.GetComponent<CapsuleCollider>();
            if (tempCol != null)
            {
                tempCol.enabled = false;
            }
            _enemyDestroy.Fire(this);
        }

        /// <summary>
        /// Hides the health bar and keeps it hidden, reports the current action done and grants
        /// experience. It then jumps the sequence straight to step 4 and runs it.
        /// </summary>
        protected override void OnDie()
        {
            _healthBar.Show(false);
            _healthBar.AvailableToShow = false;
            _damageable.OnDie();
            _attack.Unlisten();
            _actionDone.Fire(GetUid, TypeEndAction.Done);
            _addExpirience.Fire(GetModel.Exp);

            _markerForSequence = 4;
            ActionStart();
        }

        private void OnEndAnimation()
        {
            _actionDone.Fire(GetUid, TypeEndAction.Done);
        }

        /// <summary>
        /// Only raft events count, and the name comparison is ordinal and case-sensitive. At point
        /// 1 the raft is held with an infinite pause and given VehicleChanges(0.4f, true).
        /// _isArrived then opens the gate in OnLookAt.
        /// </summary>
        protected override void OnVehicleMoved(string name, int point)
        {
            if (!name.Equals("Raft")) return;

            if (point == 1)
            {
                _vehiclePause.Fire("Raft", Mathf.Infinity);
                _vehicleManagement.Fire("Raft", new VehiclesSpawingManager.VehicleChanges(0.4f, true));
                _isArrived = true;
                _damageable.CreateEnemyMarker(false);
            }

            if (point == 2)
            {
                _vehicleDestroy.Fire("Raft");
            }
        }

        private void GenerateLogic()
        {
            _sequence = new List<Step>
            {
                new Step(0, 1, 0),
                new Step(1, 2, 0),
                new Step(2, 3, 0, 4),
                new Step(3, 3, 4),
                new Step(4, 5, 0),
            };
        }
    }
}
