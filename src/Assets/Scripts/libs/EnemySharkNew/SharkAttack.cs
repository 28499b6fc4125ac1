/*
 * Carries out a shark's attacks frame by frame and reports completion through EnemyActionDone with
 * the stored uid. MeleeAttack picks a mode from its first string. "normal" starts a countdown of
 * _timeForAttack during which the chewing sound loops, and every 4 seconds, while the player is
 * off an island, the screen shakes and the device vibrates. "player" deals one hit and then waits
 * out the attack interval. Update drives both modes as well as a separate one-second notice armed
 * by StartTimerForNextAttack, while Pause and Resume freeze animation, audio and tweens and shift
 * the stored timestamps by the paused time.
 */
using System;
using System.Linq;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Setting.Models;
using Survival.Ai.Enemy.Interfaces;
using Survival.Controllers;
using Survival.Signals;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;

namespace Survival.Ai.EnemyShark
{
    public class SharkAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private LayerMask _layerBarricade;

        [Header("Отсчеты времени")] 
        [SerializeField] private float _timeForAttack;

        [Header("Звуки")] 
        [SerializeField] private AudioClip _hrumHrumRaft;
        [SerializeField] private AudioClip _destroyRaft;

        [SerializeField] private AudioClip _attackPlayer;

        [Inject] private GameSettings _settings;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;

        [Inject] private MovementController _player;
        
        private Animator _animator;
        private Animator _cameraAnimator;
        
        private AudioSource _audioSource;

        /// <summary>
        /// _destroyTimer is the length of the raft countdown, and _startDestroy is the Time.time at
        /// which it began, with 0 meaning no countdown is running.
        /// </summary>
        private float _destroyTimer;
        private float _startDestroy;
        /// <summary>
        /// Next Time.time at which vibration and shaking are refreshed.
        /// </summary>
        private float _vibrateTime;
        /// <summary>
        /// Time.time at which the next-attack notice fires; 0 means it is not armed.
        /// </summary>
        private float _timerForNextAttack;
        
        private bool _isPause;
        private float _pauseTime;
        
        private bool _isPlayerAttack;
        /// <summary>
        /// Time.time after which the player bite is reported done. _damageToPlayer holds the
        /// pending hit and is zeroed once dealt.
        /// </summary>
        private float _timeToNextPlayerAttack;
        private int _damageToPlayer;

        private string _uid;

        public void MeleeAttack(params string[] parameters)
        {
            // The audio source is fetched lazily. Shaking and the looping chew sound start only in
            // "normal" mode, because CheckParameters has just cleared _isPlayerAttack for it.
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            CheckParameters(parameters);
            
            GetAnimator().SetBool("Attack", true);
            
            if (!_isPlayerAttack)
            {
                SetScreenAnim(true);
                EnableSound(true);
            }
        }

        private Animator GetAnimator()
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public void Stop()
        {
            // Clearing _startDestroy and _isPlayerAttack halts both Update branches; an armed
            // _timerForNextAttack is left as it is.
            _startDestroy = 0;
            _isPlayerAttack = false;
            SetScreenAnim(false);
            EnableSound(false);
        }

        public void Pause()
        {
            // Unity's overloaded == lets these checks catch a destroyed component.
            if (this == null || gameObject == null || gameObject.transform == null)
            {
                return;
            }
            if (_isPause)
            {
                return;
            }
            transform.DOPause();
            _isPause = true;
            if (_audioSource != null)
            {
                _audioSource.Pause();
            }

            
            SetScreenAnim(false);
            GetAnimator().speed = 0f;
            // Remembered so that Resume can push the timestamps forward by the paused duration.
            _pauseTime = Time.time;

            // If the player is on an island at pause time, a running raft countdown completes at
            // once instead of being frozen.
            if (_startDestroy > 0 && _player.IsOnIsland())
            {
                _startDestroy = 0;
                RaftDestroy();
            }
        }
        
        public void Resume()
        {
            if (!_isPause)
            {
                return;
            }

            if (this == null || gameObject == null || gameObject.transform == null || GetAnimator() == null)
            {
                return;
            }
            transform.DOTogglePause();
            GetAnimator().speed = 1f;
            _isPause = false;
            
            if (_audioSource != null)
            {
                _audioSource.UnPause();
            }

            if (_startDestroy > 0)
            {
                // Shifting the start keeps the remaining time. A countdown started at 10, paused
                // at 12 and resumed at 20 gets a start of 18, so only 2 seconds of it count as
                // spent.
                _startDestroy += Time.time - _pauseTime;
                SetScreenAnim(true);
            }

            if (_isPlayerAttack)
            {
                _timeToNextPlayerAttack += Time.time - _pauseTime;
            }
        }

        private void CheckParameters(string[] parameters)
        {
            // parameters[0] is required, and "player" also needs an integer damage at [1] and an
            // attack speed at [2]. The interval is 1 / speed, so a speed of 2 gives 0.5 seconds.
            // Any other mode changes nothing.
            switch (parameters[0])
            {
                case "normal":
                    _destroyTimer = _timeForAttack;
                    _isPlayerAttack = false;
                    _startDestroy = Time.time;
                    break;
                case "player":
                    _isPlayerAttack = true;
                    _damageToPlayer = int.Parse(parameters[1]);
                    _timeToNextPlayerAttack = 1f / float.Parse(parameters[2]) + Time.time;
                    break;
            }
        }

        public void StartTimerForNextAttack()
        {
            // Update fires this notice only while no player attack runs and the player is off an
            // island, so it waits for as long as the player stays on one.
            _timerForNextAttack = Time.time + 1f;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        private void SetScreenAnim(bool cond)
        {
            // Finds and caches the main camera's Animator. Without a main camera or Animator
            // nothing happens, and the lookup is retried on the next call.
            if (_cameraAnimator == null)
            {
                var camera = Camera.main;
                if (camera == null)
                {
                    return;
                }
                _cameraAnimator = camera.GetComponent<Animator>();
            }

            if (_cameraAnimator == null)
            {
                return;
            }
            
            _cameraAnimator.SetBool("Shaking", cond);
        }

        private void Update()
        {
            if (_isPause)
            {
                return;
            }
            
            // Raft countdown: once the deadline passes, the destroy sound plays and completion is
            // reported.
            if (_startDestroy > 0)
            {
                var timeToDestroy = _startDestroy + _destroyTimer - Time.time;

                if (timeToDestroy < 0)
                {
                    _startDestroy = 0;
                    RaftDestroy();
                }
                else
                {
                    // Refreshed every 4 seconds; while the player is on an island, shaking is
                    // switched off rather than left running.
                    if (_vibrateTime < Time.time)
                    {
                        if (_settings != null && !_player.IsOnIsland())
                        {
                            _settings.HandleVibration();
                        }

                        SetScreenAnim(!_player.IsOnIsland());
                        _vibrateTime = Time.time + 4;
                    }
                }
            }

            // The first frame deals the stored hit through both damage signals and zeroes it, and
            // later frames wait for _timeToNextPlayerAttack before reporting done.
            if (_isPlayerAttack)
            {
                if (_damageToPlayer != 0)
                {
                    _audioSource.PlayOneShot(_attackPlayer);
                    _damage.Fire("Shark", _damageToPlayer);
                    _damageWithPosition.Fire("Shark", _damageToPlayer, transform.position);
                    _damageToPlayer = 0;
                }
                else if (Time.time > _timeToNextPlayerAttack)
                {
                    _isPlayerAttack = false;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }
            }

            if (_timerForNextAttack != 0 && _timerForNextAttack < Time.time && !_isPlayerAttack && !_player.IsOnIsland())
            {
                _timerForNextAttack = 0f;
                _enemyActionDone.Fire(_uid, TypeEndAction.Done);
            }
        }

        private bool TutorDone()
        {
            var tutorialDone = Quests.EventQuestStarter.TutorialDone;
            return tutorialDone;
        }

        private void RaftDestroy()
        {
            _audioSource.PlayOneShot(_destroyRaft);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        public Construct.Model.ConstructionInstance GetNearObject()
        {
            // Searches a 1.8-unit sphere on _layerForAttack and keeps only colliders whose y is
            // exactly 0. It returns the nearest one's ConstructionInstance, which is null if that
            // collider lacks the component, and logs and returns null when no collider qualifies.
            var objNearShark = Physics.OverlapSphere(transform.position, 1.8f, _layerForAttack);
            if (objNearShark.Length > 0)
            {
                var findObjForDestroy = objNearShark
                    .ToList()
                    .FindAll(f => f.transform.position.y == 0)
                    .OrderBy(f => Vector3.Distance(f.transform.position, transform.position)).FirstOrDefault();

                if (findObjForDestroy != null)
                {
                    return findObjForDestroy.GetComponent<Construct.Model.ConstructionInstance>();
                }
            }
            
            Debug.Log("[SharkAttack] Error find object for destroy");
            return null;
        }

        private void EnableSound(bool enable)
        {
            // Loops the chewing clip while enabled; disabling clears the loop flag and stops
            // whatever the source is playing.
            if (_audioSource == null)
            {
                _audioSource = GetComponent<AudioSource>();
            }
            
            if (_audioSource == null)
            {
                return;
            }

            if (enable)
            {
                _audioSource.clip = _hrumHrumRaft;
                _audioSource.loop = true;
                _audioSource.Play();
            }
            else
            {
                _audioSource.loop = false;
                _audioSource.Stop();
            }
        }
    }
}
