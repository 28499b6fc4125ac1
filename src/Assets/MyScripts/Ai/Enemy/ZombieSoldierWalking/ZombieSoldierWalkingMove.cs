/*
 * Adds wandering to the soldier mover. MoveToNearObject picks a random object on the DropContainer
 * layer within 25 units, and Update walks there and back to the starting point before calling the
 * end callback. A walk gives way to chasing or attacking and ends after at most 20 seconds of real
 * time.
 */
using Survival.Ai.Enemy.Interfaces;
using JetBrains.Annotations;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldierWalking
{
    public class ZombieSoldierWalkingMove : ZombieSoldier.SoldierMove
    {
        private bool _isWalking;
        private Vector3 _walkingDestination;
        private Vector3 _walkingStart;
        private System.Action _endWalking;
        private float _walkingTime;

        public override GameObject MoveToNearObject(float acceleration, System.Action endMove)
        {
            // No walk starts while chasing, already walking or in water. The method returns null
            // in every case.
            if (_movePlayer || _isWalking || _inWater)
                return null;
            Collider[] cols = Physics.OverlapSphere(transform.position, 25, LayerMask.GetMask("DropContainer"));
            if (cols == null || cols.Length == 0)
                return null;

            int id = Random.Range(0, cols.Length);
            _walkingStart = transform.position;
            _walkingDestination = cols[id].transform.position;
            _endWalking = endMove;
            _walkingTime = Time.realtimeSinceStartup + 20;

            _acceleration = acceleration;
            _isWalking = true;
            return null;
        }


        protected override void Update()
        {
            if (_isNowAttack)
                _isWalking = false;

            base.Update();

            // These are the same conditions under which base Update stops movement.
            if (_isPause || _isNowAttack || _isStop || (_inWater && _playerInWater))
                return;

            if (_movePlayer)
            {
                _isWalking = false;
                return;
            }

            if (!_isWalking)
                return;

            MoveTo(_walkingDestination);
            if (Time.realtimeSinceStartup > _walkingTime)
            {
                _isWalking = false;
                _endWalking();
                return;
            }

            float distance = (transform.position - _walkingDestination).magnitude;
            // Within 1.75 counts as arrived and beyond 100 as out of reach. The first time either
            // happens the walk turns back toward the start, and the second time it ends. For
            // example, start A and drop B give A to B, then B to A, then _endWalking.
            if (distance < 1.75f || distance > 100)
            {
                if (_walkingDestination == _walkingStart)
                {
                    _isWalking = false;
                    _endWalking();
                }
                else
                {
                    _walkingDestination = _walkingStart;
                }
            }
        }
    }
}
