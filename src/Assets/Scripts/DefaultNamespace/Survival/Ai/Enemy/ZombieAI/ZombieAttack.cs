/*
 * Melee attack for the zombie. MeleeAttack reads range, damage and attack speed from strings,
 * starts the camera shake and arms Update. Update deals the damage once while the player is within
 * range, then waits one attack interval. Leaving range, or the interval running out, calls
 * EndAttack, which turns the zombie toward the player over two seconds and then fires
 * EnemyActionDone with the uid from SetUid. Pause and Resume freeze the transform's DOTween
 * tweens, the audio and the camera shake, while Stop ends the attack and logs a won fight.
 */
using Acme.Analytics;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Setting.Models;
using UnityEngine;
using UnityEngine.Animations;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    using Construct.Model;
    using global::Survival.Ai.Enemy.Interfaces;
    using global::Survival.Signals;
    using global::Survival.Views;
    using System;
    using DamageSignal = global::Survival.Signals.Damage;
    using Object = UnityEngine.Object;

    public class ZombieAttack : MonoBehaviour, IEnemyAttack, DefaultNamespace.Survival.Ai.Enemy.Interfaces.IEnemyAct
    {
        [Inject] private Movement _player;
        [Inject] private DamageSignal _damage;
        [Inject] private DamageWithPosition _damageWithPosition;

        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Acme.Analytics.AnalyticsManager _analytics;
        [Inject] private GameSettings _settings;
        
        [SerializeField] private AudioClip _attackSound;
        private AudioSource _audio;
        private float _attackDistance;
        private bool _isAttack;
        private int _damageToPlayer;
        private float _timeToNextPlayerAttack;
        private float _countTime;
        private bool _isPause;
        private string _uid;
        private bool _isAlreadyKickPlayer;
        private float _vibrateTime;
        private Animator _cameraAnimator;

        /// <summary>
        /// A call with no arguments passes an empty array rather than null, so CheckParameters
        /// indexes past its end. Only an explicit null keeps the previous values.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);
            _isAttack = true;
            SetScreenAnim(true);
        }

        /// <summary>
        /// Needs at least three entries: range, damage and attacks per second, parsed with the
        /// current culture. The interval is the inverse of the rate, e.g. "0.5" gives 2 seconds.
        /// Setting _countTime to 0 means no interval is running yet.
        /// </summary>
        private void CheckParameters(string[] parameters)
        {
            if (parameters == null) return;
            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = int.Parse(parameters[1]);
            _timeToNextPlayerAttack = 1 / float.Parse(parameters[2]);
            _countTime = 0;
        }

        private void Update()
        {
            if (_isPause) return;
            
            if (_isAttack)
            {
                if (!CheckPlayerNear())
                {
                    EndAttack();
                    return;
                }
                
                // Non-zero damage means this attack has not hit yet. The damage goes out once
                // through both damage signals and is then zeroed, which also starts the interval.
                if (_damageToPlayer != 0)
                {
                    _damage.Fire("Zombie", _damageToPlayer);
                    _damageWithPosition.Fire("Zombie", _damageToPlayer, gameObject.transform.position);
                    _damageToPlayer = 0;
                    _countTime = _timeToNextPlayerAttack + Time.time;
                    // Only the first hit in this component's lifetime sends the fight.attack
                    // analytics event.
                    if (!_isAlreadyKickPlayer)
                    {
                        _isAlreadyKickPlayer = true;
                        _analytics.Event("fight.attack");
                    }
                }
                else
                {
                    // _countTime is still 0 here only when the damage parameter was 0. The attack
                    // then lasts until the player leaves range.
                    if (_countTime == 0) return;
                    if (Time.time > _countTime)
                    {
                        EndAttack();
                    }
                }
            }
        }

        /// <summary>
        /// _isAttack is cleared first so Update stops at once. The look target keeps the zombie's
        /// own height, so it only turns around the vertical axis. ExitAttack runs when the 2-second
        /// turn completes.
        /// </summary>
        private void EndAttack()
        {
            _isAttack = false;
            Debug.Log("end attack");
            transform.DOLookAt(
                    new Vector3(_player.transform.position.x,
                        transform.position.y,
                        _player.transform.position.z),
                    2
                )
                .OnComplete(ExitAttack);
        }

        /// <summary>
        /// Clears the interval before reporting done, so a later MeleeAttack starts fresh.
        /// </summary>
        private void ExitAttack()
        {
            _countTime = 0;
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        private bool CheckPlayerNear()
        {
            var distance = (transform.position - _player.Position).magnitude;
            return distance <= _attackDistance;
        }

        /// <summary>
        /// The AudioSource is looked up on first use, and no sound starts while paused.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_isPause) return;
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            _audio.PlayOneShot(clip);
        }

        public ConstructionInstance GetNearObject()
        {
            return null;
        }

        public void StartTimerForNextAttack()
        {
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        /// <summary>
        /// Drives the main camera's Shaking bool. The camera Animator is fetched once and cached.
        /// </summary>
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                _cameraAnimator = Camera.main.GetComponent<Animator>();
            }
            
            _cameraAnimator.SetBool("Shaking", cond);
        }

        /// <summary>
        /// Allows at most one vibration every 4 seconds.
        /// </summary>
        private void Vibration()
        {
            if(_vibrateTime < Time.time)
            {
                if (_settings != null)
                {
                    _settings.HandleVibration();
                }
                Debug.Log("Zombie Vibration");
                _vibrateTime = Time.time + 4;
            }
        }

        /// <summary>
        /// Switches off the shake and the attack without the EndAttack turn, so no EnemyActionDone
        /// is fired from here. Then logs fight.end with result win.
        /// </summary>
        public void Stop()
        {
            SetScreenAnim(false);
            _isAttack = false;
            _analytics.Event("fight.end",
                new System.Collections.Generic.Dictionary<string, object> {{"result", "win"}});
        }

        /// <summary>
        /// Pausing the transform's tweens also holds the EndAttack turn, so ExitAttack waits until
        /// Resume.
        /// </summary>
        public void Pause()
        {
            if (_isPause) return;
            SetScreenAnim(false);
            transform.DOPause();
            _isPause = true;
            if (_audio != null)
                _audio.Pause();
        }

        /// <summary>
        /// The shake returns only if an attack is still in progress.
        /// </summary>
        public void Resume()
        {
            if (!_isPause) return;
            if(_isAttack)
                SetScreenAnim(true);
            transform.DOPlay();
            _isPause = false;
            if (_audio != null)
                _audio.UnPause();
        }
        
        public void Shot()
        {
            PlaySound(_attackSound);
        }
    }
}
