/*
 * Decides when an enemy attacks. While enabled, CanAttack repeats every _timeCheck seconds after a
 * _reaction delay, counts down the cooldown in ticks and sets Attacking when the player is in
 * range. Setting Attacking to true, with no attack in progress and the cooldown spent, faces the
 * player, triggers the attack animation and starts a coroutine. After _attackDelay the coroutine
 * calls DoAttack if the enemy is still attacking, alive and unpaused. Initialize must supply the
 * alive state and animation first, since CanAttack does nothing while they are missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Survival.Ai.Components.Interfaces;
using UnityEngine;
using Random = System.Random;

namespace Survival.Ai.Components.Behaviour
{
    public class AttackerBase : MonoBehaviour, IPause
    {
        [SerializeField] private AudioClip _sound;
        [SerializeField] private float _timeForAttack = 1f;
        [SerializeField] private float _timeCheck = 0.05f;
        [SerializeField] private float _attackDelay = 0.3f;
        [SerializeField] private float _range = 2f;

        private float _sqrDistance;
        private float _reaction;
        private IAlive _alive;
        protected Transform _player;
        protected Random _random;
        private IAttackAnimation _animation;
        private AudioSource _audioSource;
        /// <summary>
        /// Measured in CanAttack ticks, not seconds.
        /// </summary>
        private float _coolDown;
        private bool _inAttack;
        private bool _attacking;
        
        
        public bool Pause { protected get; set; }

        private bool Attacking
        {
            get => _attacking;
            
            set
            {
                _attacking = value;
                if (!_attacking)
                    return;

                if (_inAttack || _coolDown > 0)
                    return;

                // Converts the remaining attack time to ticks: with timeForAttack 1, attackDelay
                // 0.3 and timeCheck 0.05, (1 - 0.3) / 0.05 = 14 ticks, about 0.7 s.
                _coolDown = (_timeForAttack-_attackDelay) / _timeCheck;
                _inAttack = true;
                // Keeps the enemy's own height so it turns only around the vertical axis.
                transform.LookAt(new Vector3(_player.transform.position.x, transform.position.y, _player.transform.position.z));
                _animation.Attack();
                StartCoroutine(StartAttack());
            }
        }
        
        public void Initialize(IAlive alive, IAttackAnimation animation, float range, float speed, float reaction)
        {
            // Seeds from real time so enemies initialized at different moments roll different
            // damage sequences.
            _random = new Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16387));
            _reaction = reaction;
            _alive = alive;
            _animation = animation;
            // Speed is attacks per second: speed 2 gives 0.5 s per attack.
            _timeForAttack = 1 / speed;
            _range = range;
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrDistance = _range * _range;
        }

        public void SetEnable(bool enable)
        {
            enabled = enable;
        }

        private void OnEnable()
        {
            // Recomputed on each enable so a range changed by Initialize takes effect.
            _sqrDistance = _range * _range;
            InvokeRepeating("CanAttack", _reaction, _timeCheck);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void CanAttack()
        {
            if (_alive == null)
            {
                return;
            }
            
            // While paused or dead, the cooldown is frozen as well.
            if (Pause || !_alive.Alive)
                return;

            if (_coolDown > 0)
                _coolDown--;

            if (_player == null)
            {
                Attacking = false;
                return;
            }

            float sqrDistance = (_player.position - transform.position).sqrMagnitude;
            // In range only when strictly closer than _range, compared as squared distances.
            Attacking = _sqrDistance > sqrDistance;
        }

        private IEnumerator StartAttack()
        {
            yield return new WaitForSeconds(_attackDelay);
            _inAttack = false;
            // Rechecked after the delay: if the player left range, the enemy died or the game
            // paused, the animation has played but no damage is dealt.
            if (!Attacking || _alive == null || Pause || _alive.Alive == false)
                yield break;

            _audioSource.PlayOneShot(_sound);
            DoAttack();
        }

        protected virtual void DoAttack()
        {
        }
    }
}
