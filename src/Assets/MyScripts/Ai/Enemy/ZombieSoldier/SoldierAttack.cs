/*
 * Melee attack for a zombie soldier. MeleeAttack sets the range, rate and damage, and Update then
 * hits the player at a fixed interval while any ZombieVision sees the player within range plus a
 * small tolerance. During the attack the zombie turns to face the player and is held at the
 * position it had when the attack began. When the player is lost or out of range, the attack ends
 * through EndAnimation.
 */
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSoldier
{
    public class SoldierAttack : UniversalAttack
    {
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;

        [SerializeField] private ZombieVision[] _visions;
        [SerializeField] private AudioClip _attackSound;

        private Vector3 _moveDirection = Vector3.zero;
        private CharacterController _character;
        private bool _isNowAttack;

        private float _attackDistance;
        private float _attackTimeDelay;
        private int _attackDamage;
        private float _timeForNextAttack;
        /// <summary>
        /// Position restored each frame by LookAtPlayer so the zombie stays in place while it
        /// attacks.
        /// </summary>
        private Vector3 _startPositionZombie;

        #region Attack

        public override void MeleeAttack(string[] parameters)
        {
            if (_isStop) return;
            // Start is called here as well so the CharacterController is cached even if the attack
            // begins before Unity has run Start.
            Start();
            _startPositionZombie = transform.position;
            _attackDistance = float.Parse(parameters[0]);
            // Parameter 1 is attacks per second, so 2 gives a delay of 0.5 s. Damage is floored,
            // so 12.7 becomes 12. The first hit lands only after one full delay.
            _attackTimeDelay = 1 / float.Parse(parameters[1]);
            _attackDamage = (int) Mathf.Floor(float.Parse(parameters[2]));

            _isNowAttack = true;
            _timeForNextAttack = Time.time + _attackTimeDelay;
        }

        private void Update()
        {
            if (_isPause || !_isNowAttack || _isStop) return;

            bool playerFound = CheckForPlayer(out _moveDirection);
            if (playerFound)
                LookAtPlayer();

            float distance = (_moveDirection - transform.position).magnitude;
            // && binds before ||, so the attack ends when the player is not seen or is farther
            // than range + 0.15. With range 2, the zombie keeps attacking up to 2.15.
            if (!playerFound || distance > _attackDistance + 0.15f && playerFound != false)
            {
                Debug.Log("end attack");
                _isNowAttack = false;
                EndAnimation();
                return;
            }

            if (Time.time > _timeForNextAttack)
            {
                // The same damage goes out on both signals, and the second one also carries the
                // zombie's position.
                _damage.Fire("Spider", _attackDamage);
                _damageWithPosition.Fire("Spider", _attackDamage, transform.position);
                
                PlaySound(_attackSound);
                _timeForNextAttack = Time.time + _attackTimeDelay;
            }
        }

        private void LookAtPlayer()
        {
            transform.LookAt(new Vector3(_moveDirection.x, transform.position.y, _moveDirection.z));
            transform.position = _startPositionZombie;
        }

        private bool CheckForPlayer(out Vector3 position)
        {
            // The first vision in array order that sees the player supplies the position.
            for (int i = 0; i < _visions.Length; i++)
            {
                if (_visions[i].PlayerPos.IsPlayerFound)
                {
                    position = _visions[i].PlayerPos.Coords;
                    return true;
                }
            }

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

        #endregion
    }
}
