/*
 * Drives a swimming zombie's attack phase. Once MeleeAttack arms it, Update destroys one raft tile
 * each time the destroy timer runs out, clears small objects around the zombie and deals a single
 * hit when the player is in range. After the hit, a cooldown derived from the attack speed runs,
 * and then the enemy action-done signal fires with Done. Each raft destruction ends with a short
 * downward tween that fires the signal with AddAction. Pause and Resume freeze the tweens, the
 * sound and the update loop, and Stop disarms everything and reports fight analytics, including a
 * count of destroyed constructions per element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using ModestTree;
using Survival.Ai.Enemy.Interfaces;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class SwimmerAttack : MonoBehaviour, IEnemyAttack, IEnemyAct
    {
        [Inject] private Movement _player;
        [Inject] private Damage _damage;
        [Inject] private DamageWithPosition _damageWithPosition;
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Builder _builder;
        [Inject] private Acme.Analytics.AnalyticsManager _analytics;
        [Inject] private Setting.Models.GameSettings _settings;


        [SerializeField] private AudioClip _attackSound;

        [SerializeField] private AudioClip _destroyRaft;

        /// <summary>
        /// Seconds between two raft destructions; StartTimerForNextAttack adds it to the current
        /// time.
        /// </summary>
        [SerializeField] private float _timeToDestroyRaft;
        private AudioSource _audio;

        private float _attackDistance;

        private bool _isAttack;

        private int _damageToPlayer;
        /// <summary>
        /// Cooldown in seconds after the hit, the inverse of the attack speed parameter.
        /// </summary>
        private float _timeToNextPlayerAttack;

        /// <summary>
        /// Absolute time at which the attack ends after the hit; 0 means no cooldown is running.
        /// </summary>
        private float _countTime;

        /// <summary>
        /// Time the shake started, or 0 when there is no shake; Vibration waits until it is set and
        /// has passed.
        /// </summary>
        private float _vibrateTime;

        private bool _isPause;

        /// <summary>
        /// Absolute time of the next raft destruction; 0 disarms it, which Stop relies on.
        /// </summary>
        private float _timerForNextDestroy;

        private Animator _cameraAnimator;

        private string _uid;

        /// <summary>
        /// Limits the "fight.attack" analytics event to the first hit this component deals.
        /// </summary>
        private bool _isAlreadyKickPlayer;

        private Animator _animator;

        /// <summary>
        /// Counts destroyed constructions by their Element value and is sent as the "fight.damage"
        /// event in Stop.
        /// </summary>
        private Dictionary<string, int> _destroyedBuildings = new Dictionary<string, int>();

        /// <summary>
        /// Starts the attack loop in Update and the screen shake at once; when parameters are given
        /// they must be attack range, damage and attack speed, in that order.
        /// </summary>
        public void MeleeAttack(params string[] parameters)
        {
            CheckParameters(parameters);
            SetScreenAnim(true);
            _isAttack = true;
        }

        private void CheckParameters(string[] parameters)
        {
            // With null, the values from the previous call are kept, including a damage already
            // zeroed by a hit, so no new hit is dealt.
            if (parameters == null)
            {
                return;
            }

            // Only the first three values are read; fewer than three make the indexer throw, and
            // text that is not a number makes Parse throw.
            _attackDistance = float.Parse(parameters[0]);
            _damageToPlayer = Int32.Parse(parameters[1]);
            // An attack speed of 2 gives a cooldown of 1 / 2 = 0.5 seconds.
            _timeToNextPlayerAttack = 1 / float.Parse(parameters[2]);
            _countTime = 0;
        }

        private void Update()
        {
            if (_isPause)
            {
                return;
            }

            if (_isAttack)
            {
                // The timer counts only when non-zero; DestroyRaft re-arms it, so while the attack
                // lasts a tile goes every _timeToDestroyRaft seconds.
                if (_timerForNextDestroy != 0 && _timerForNextDestroy < Time.time)
                {
                    DestroyRaft();
                }


                // A non-zero damage means the single hit is still pending; once it is dealt, the
                // branch below waits out the cooldown instead.
                if (_damageToPlayer != 0)
                {
                    KillExtraObjects();

                    if (CheckPlayerNear())
                    {
                        Debug.Log("attack = " + _damageToPlayer);
                        _damage.Fire("Zombie", _damageToPlayer);
                        // Both signals carry the same damage; the second also passes the zombie's
                        // position.
                        _damageWithPosition.Fire("Zombie", _damageToPlayer, transform.position);
                        // Zeroing the damage makes the hit happen once per MeleeAttack with
                        // parameters; the cooldown starts now, so at Time.time 10 with 0.5 s it
                        // ends at 10.5.
                        _damageToPlayer = 0;
                        _countTime = _timeToNextPlayerAttack + Time.time;
                        if (!_isAlreadyKickPlayer)
                        {
                            _isAlreadyKickPlayer = true;
                            _analytics.Event("fight.attack");
                        }
                    }
                }
                else if (_countTime != 0 && Time.time > _countTime)
                {
                    // Cooldown over: the attack stops and the manager is told the action is Done.
                    _isAttack = false;
                    _countTime = 0;
                    _enemyActionDone.Fire(_uid, TypeEndAction.Done);
                }
            }
        }
        
        /// <summary>
        /// Re-arms the timer first, so a miss is retried later. Then it removes at most one
        /// construction: the nearest collider within 0.8 units whose y is exactly 0 and that has a
        /// ConstructionInstance.
        /// </summary>
        private void DestroyRaft()
        {
            Debug.Log("Destroy raft");
            StartTimerForNextAttack();
            var colliders = Physics.OverlapSphere(transform.position, 0.8f);
            Debug.Log("hitcoll=" + colliders.Length);
            if (colliders.Length > 0)
            {
                // Colliders not at height 0, or without a ConstructionInstance, are passed over;
                // sorting by distance makes the closest match win.
                foreach (var collider in colliders.ToList().FindAll(f => f.transform.position.y == 0).OrderBy(f => Vector3.Distance(f.transform.position,transform.position)))
                {
                    var constructionInstance = collider.GetComponent<ConstructionInstance>();
                    if (constructionInstance != null)
                    {
                        Debug.Log("remove " + constructionInstance.Uid);
                        PlaySound(_destroyRaft);
                        _builder.RemoveObject(constructionInstance.Uid);
                        AddToAnalytics(constructionInstance.Element);
                        // Stops the screen shake once a tile is gone.
                        SetScreenAnim(false);
                        // Sinks the zombie by 0.33 over 0.2 seconds, then Wait2 fires AddAction.
                        transform.DOMoveY(transform.position.y - 0.33f, 0.2f).OnComplete(Wait2);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// GetValueAndRemove takes the old count out, so it is re-added plus one; an element
        /// destroyed twice ends at 2.
        /// </summary>
        private void AddToAnalytics(string element)
        {
            if (_destroyedBuildings.ContainsKey(element))
            {
                var count = _destroyedBuildings.GetValueAndRemove(element);
                _destroyedBuildings.Add(element, count + 1);
            }
            else
            {
                _destroyedBuildings.Add(element, 1);
            }
        }

        private void Wait2()
        {
            _enemyActionDone.Fire(_uid,TypeEndAction.AddAction);
        }

        /// <summary>
        /// Removes every construction on layer 0 within 0.35 units of the zombie, on each frame a
        /// hit is pending, with no sound or analytics.
        /// </summary>
        private void KillExtraObjects()
        {
            var colliders = Physics.OverlapSphere(transform.position, 0.35f);
            if (colliders.Length > 0)
            {
                foreach (var collider in colliders)
                {
                    if (collider.gameObject.layer == 0)
                    {
                        var constructionInstance = collider.GetComponent<ConstructionInstance>();
                        if (constructionInstance != null)
                        {
                            _builder.RemoveObject(constructionInstance.Uid);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Caches the main camera's Animator on first use and toggles its "Shaking" bool; a camera
        /// without an Animator only skips that part.
        /// </summary>
        private void SetScreenAnim(bool cond)
        {
            if (_cameraAnimator == null)
            {
                _cameraAnimator = Camera.main.GetComponent<Animator>();
            }

            if (_cameraAnimator != null)
            {
                _cameraAnimator.SetBool("Shaking", cond);
            }

            // Records the shake start for Vibration, or clears it.
            _vibrateTime = cond ? Time.time : 0;
        }

        private void Vibration()
        {
            // Runs only after a shake has started; the device vibrates only while the player is
            // under 250 units from the world origin, at most once every 4 seconds.
            if (_vibrateTime != 0 && _vibrateTime < Time.time)
            {
                if (_settings != null)
                {
                    var playerPos = _player.Position;
                    if (playerPos.magnitude < 250)
                    {
                        _settings.HandleVibration();
                    }
                }

                _vibrateTime = Time.time + 4f;


                // Beyond 250 units from the origin, the camera shake is turned off instead.
                if (_player.Position.magnitude > 250)
                {
                    if (_cameraAnimator == null)
                    {
                        _cameraAnimator = Camera.main.GetComponent<Animator>();
                    }

                    if (_cameraAnimator != null)
                    {
                        _cameraAnimator.SetBool("Shaking", false);
                    }
                }
            }
        }

        public void StartTimerForNextAttack()
        {
            Debug.Log("set_timer");
            _timerForNextDestroy = Time.time + _timeToDestroyRaft;
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        /// <summary>
        /// Uses straight-line distance; with a range of 2, a player 1.5 away counts as near.
        /// </summary>
        private bool CheckPlayerNear()
        {
            var magn = (transform.position - _player.Position).magnitude;
            return magn <= _attackDistance;
        }

        /// <summary>
        /// Sounds requested while paused are dropped, not queued.
        /// </summary>
        private void PlaySound(AudioClip clip)
        {
            if (_isPause)
            {
                return;
            }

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

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        private void SetAnimationSpeed(float speed)
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            // An animator whose speed is 0 is left at 0.
            if (_animator != null && _animator.speed != 0)
            {
                _animator.speed = speed;
            }
        }

        /// <summary>
        /// Reports the result as "win" together with the destroyed-element tally; the tally is not
        /// cleared here.
        /// </summary>
        public void Stop()
        {
            SetScreenAnim(false);
            _timerForNextDestroy = 0;

            _isAttack = false;
            _analytics.Event("fight.end", new Dictionary<string, object> {{"result", "win"}});
            _analytics.Event("fight.damage", _destroyedBuildings);
            
        }

        /// <summary>
        /// Repeated calls are ignored; DOPause halts every tween targeting this transform,
        /// including the sinking tween, so Wait2 is delayed too.
        /// </summary>
        public void Pause()
        {
            if (_isPause)
            {
                return;
            }

            transform.DOPause();
            _isPause = true;
            SetScreenAnim(false);

            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        public void Resume()
        {
            if (!_isPause)
            {
                return;
            }

            transform.DOPlay();
            
            _isPause = false;

            if (_audio != null)
            {
                _audio.UnPause();
            }

            // The shake returns only if the attack is still active.
            if (_isAttack)
            {
                SetScreenAnim(true);
            }
        }

        public void Shot()
        {
            PlaySound(_attackSound);
        }
    }
}
