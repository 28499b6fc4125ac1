/*
 * Chases the player with a CharacterController, heading for the first position reported by its
 * vision components and firing an attack callback once close enough. Idle parses speed, attack
 * distance and the player's water state from strings and resets pursuit. MoveTo arms pursuit with
 * an acceleration and a callback. Each frame, Update refreshes the target, moves and checks range.
 * It halts while paused, stopped or attacking, or when both enemy and player are in water, which
 * the enemy tracks through triggers tagged "Water".
 */
using Acme.Utils;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierMove : UniversalMove
    {
        [SerializeField] private ZombieVision[] _visions;

        private Vector3 _moveDirection = Vector3.zero;
        private CharacterController _character;

        private const float GRAVITY = 9.8f;

        private float _speed = 2f;
        private float _attackDistance;
        protected float _acceleration;

        protected bool _movePlayer;
        private System.Action _startAttack;
        protected bool _isNowAttack;

        protected bool _inWater;
        protected bool _playerInWater;

        #region Move

        public override void Idle(string[] parameters)
        {
            if (_isStop) return;
            // Start is called directly so the controller is fetched even if Idle runs before
            // Unity's own Start.
            Start();
            // Needs at least three entries (float, float, bool); fewer throws
            // IndexOutOfRangeException and unparseable text throws FormatException.
            _speed = float.Parse(parameters[0]);
            _attackDistance = float.Parse(parameters[1]);
            _playerInWater = bool.Parse(parameters[2]);
            
            _movePlayer = false;
            _isNowAttack = false;
        }

        public override void MoveTo(float acceleration, System.Action startAttack = null)
        {
            if (_isStop) return;
            _movePlayer = true;
            _startAttack = startAttack;
            _acceleration = acceleration;

            _isNowAttack = false;
        }

        protected virtual void Update()
        {
            // After an attack starts, nothing moves until Idle or MoveTo clears _isNowAttack.
            if (_isPause || _isNowAttack || _isStop)
                return;
            if (CheckInWaterStop())
                return;

            // Runs even when not pursuing, so a player who reappears restarts the chase without
            // another MoveTo call.
            CheckPlayerDisappeared();

            if (_movePlayer)
            {
                MoveTo(_moveDirection);
                CheckPlayerNearForAttack();
            }
        }

        protected bool CheckInWaterStop()
        {
            if (_inWater && _playerInWater)
            {
                if (_movePlayer)
                {
                    _movePlayer = false;
                    EndAnimation();
                }

                return true;
            }

            return false;
        }

        private void CheckPlayerNearForAttack()
        {
            // _moveDirection holds the player's position, so this is the distance to the player.
            float distance = (_moveDirection - transform.position).magnitude;
            if (distance < _attackDistance)
            {
                _isNowAttack = true;
                if (_startAttack != null) _startAttack();
            }
        }

        private void CheckPlayerDisappeared()
        {
            bool playerFound = CheckForPlayer(out _moveDirection);
            if (!_movePlayer && playerFound)
            {
                EndAnimation();
                Debug.Log("стоим. появился игрок");
            }

            if (_movePlayer && !playerFound)
            {
                EndAnimation();
                Debug.Log("движемся. пропал игрок");
            }

            _movePlayer = playerFound;
        }

        protected void MoveTo(Vector3 moveDirection)
        {
            Vector3 move = moveDirection - transform.position;
            move = move.normalized * _speed;
            // Gravity is a fixed downward speed, not an accumulated one, and it is scaled by
            // acceleration too: speed 2 and acceleration 1.5 give 3 units/s forward and 14.7
            // units/s down.
            move += Vector3.down * GRAVITY;
            
            transform.LookAt(new Vector3(moveDirection.x, transform.position.y, moveDirection.z));
            
            // A zero acceleration, for example before any MoveTo call, would freeze movement, so
            // it becomes 1.
            if (_acceleration == 0)
                _acceleration = 1;
            _character.Move(move * Time.deltaTime * _acceleration);
        }

        private bool CheckForPlayer(out Vector3 position)
        {
            for (int i = 0; i < _visions.Length; i++)
            {
                // The first vision that sees the player wins, so array order sets priority.
                if (_visions[i].PlayerPos.IsPlayerFound)
                {
                    position = _visions[i].PlayerPos.Coords;
                    return true;
                }
            }

            // This value is never moved toward, because a false result clears _movePlayer first.
            position = Vector3.negativeInfinity;
            return false;
        }

        #endregion

        #region Unity Methods

        private void Start()
        {
            if (_character == null)
                _character = GetComponent<CharacterController>();
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.tag == "Water")
                _inWater = true;
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.tag == "Water")
                _inWater = false;
        }

        #endregion
    }
}
