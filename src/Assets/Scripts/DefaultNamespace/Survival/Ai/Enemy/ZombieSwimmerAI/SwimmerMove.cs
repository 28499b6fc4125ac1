/*
 * Moves a swimming zombie from the water toward the raft. MoveToNearObject picks the nearest
 * reachable construction and lifts the zombie with a short tween, and then Update steers it toward
 * that point each frame. On the way it switches the animator to an attack pose when the attack
 * layer comes near, and once a second it detours sideways if other enemies crowd around it.
 * Reaching the target, touching a wall layer or coming within the detect distance of the attack
 * layer ends the move and fires the action-done signal with Done. Animation is driven through the
 * "Action" integer and triggers, and the end callback is stored for EndJump.
 */
using System;
using System.Linq;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieSwimmerAI
{
    public class SwimmerMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
         [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private PlayerLookAt _lookAt;
        [Inject] private BuilderHelper _builderHelper;


        /// <summary>
        /// Base swim speed; index 2 of StartAnimation nudges it by up to ±0.08 on each call.
        /// </summary>
        [SerializeField] private float _speed;


        [SerializeField] private LayerMask _layerForAttack;

        /// <summary>
        /// Radius in which any attack-layer collider stops the swim; this radius plus 3 also starts
        /// Action 5 early.
        /// </summary>
        [SerializeField] private float _distanceForDetectRaft;


        [SerializeField] private AudioClip _swimSound;

        [SerializeField] private AudioClip _jumpSound;


        private Animator _animator;
        private AudioSource _audio;


        private int _actionIndex;

        /// <summary>
        /// Callback from the latest StartAnimation, run by EndJump.
        /// </summary>
        private Action _endAnimation;

        /// <summary>
        /// Current destination, either the raft point or a temporary detour point.
        /// </summary>
        private Vector3 _target;

        /// <summary>
        /// Speed multiplier passed to MoveToNearObject.
        /// </summary>
        private float _acceleration;
        /// <summary>
        /// Set by Swim after the lift tween; while it is true, Update runs RaftAttack.
        /// </summary>
        private bool _moveToPlayer;

        private string _uid;

        private bool _isPause;

        /// <summary>
        /// True while a sideways detour is in progress.
        /// </summary>
        private bool _tempSwim;
        /// <summary>
        /// Next time the crowd check may run, which limits it to once per second.
        /// </summary>
        private float _onePerSecond;

        public void Idle(params string[] parameters)
        {
        }

        public void Move(Vector3 point, float time)
        {
            Debug.Log("move zombie");
            GetAnimator().SetInteger("Action", 1);
        }

        /// <summary>
        /// Sets "Action" to index. Index 2 also adjusts the speed and starts the looping swim
        /// sound, and index 4 shifts the zombie 0.5 units along -X over 0.5 seconds.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation)
        {
            _actionIndex = index;
            _endAnimation = endAnimation;
            GetAnimator().SetInteger("Action", index);
            if (index == 2)
            {
                _speed += UnityEngine.Random.Range(-0.08f, 0.08f);
                PlaySoundLoop(_swimSound);
            }

            if (index == 4)
            {
                transform.DOMoveX(transform.position.x - 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Fires the animator trigger named by uid and keeps the callback for EndJump.
        /// </summary>
        public void StartAnimation(string uid, Action endAnimation = null)
        {
            _endAnimation = endAnimation;
            GetAnimator().SetTrigger(uid);
        }

        /// <summary>
        /// Always returns null, and endMove is not used; completion is reported through the
        /// action-done signal.
        /// </summary>
        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            _acceleration = acceleration;
            // The target sits 0.2 below the chosen object, so with GetNearObject's y of -0.15 the
            // zombie aims at y -0.35; the negative-infinity sentinel stays negative infinity after
            // the offset.
            _target = GetNearObject() + Vector3.down * 0.2f;


            // With no target, AddAction is fired and the zombie does not move.
            if (float.IsNegativeInfinity(_target.x))
            {
                _enemyActionDone.Fire(_uid,TypeEndAction.AddAction);
            }
            else
            {
                // Rises 0.4 over 0.25 seconds before swimming starts.
                transform.DOMove(transform.position + Vector3.up * 0.4f, 0.25f).OnComplete(Swim);
            }

            return null;
        }

        public void MoveTo(float acceleration, Action startAttack = null)
        {
            
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Freezes the animator by setting its speed to 0 and pauses the audio; Update also stops
        /// steering while paused.
        /// </summary>
        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause)
            {
                return;
            }

            var anim = GetAnimator();
            if (anim != null)
            {
                anim.speed = 0;
            }

             _isPause = true;

            if (_audio != null)
            {
                _audio.Pause();
            }
        }

        private Animator GetAnimator()
        {
            // this != null uses Unity's destroyed-object check, so a destroyed component returns
            // the cached value, which may be null.
            if (this != null && gameObject != null && _animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (!_isPause)
            {
                return;
            }

            var anim = GetAnimator();
            if (anim != null)
            {
                // Always restores speed 1, not any earlier speed.
                anim.speed = 1;
            }

            _isPause = false;

            if (_audio != null)
            {
                _audio.UnPause();
            }
        }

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

        /// <summary>
        /// Sets the source's clip and loops it; PlaySound's one-shots play over it on the same
        /// source.
        /// </summary>
        private void PlaySoundLoop(AudioClip clip)
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }

        private void StopSoundLoop()
        {
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            _audio.loop = false;
            _audio.Stop();
        }

        private void Swim()
        {
            _moveToPlayer = true;
        }
        
        private void Update()
        {
            
            if (_isPause)
            {
                return;
            }

            if (_moveToPlayer)
            {
                RaftAttack();
            }
        }

        private void RaftAttack()
        {
            // With speed 1, acceleration 4 and a 0.02 s frame, the step is 0.08 units; MoveTowards
            // never overshoots, so the position can equal _target exactly.
            var step = _speed * Time.deltaTime * _acceleration;

            transform.position = Vector3.MoveTowards(transform.position, _target, step);
            transform.LookAt(_target);

            // Before arrival, and not during a detour, the attack pose (Action 5) starts when an
            // attack-layer collider lies within the detect distance plus 3.
            if (GetAnimator().GetInteger("Action") != 5 && !_tempSwim)
            {
                var anyEnemy = Physics.CheckSphere(transform.position, _distanceForDetectRaft + 3, _layerForAttack);
                if (anyEnemy)
                {
                    GetAnimator().SetInteger("Action", 5);
                }
            }

            // Once per second, counts colliders on the "Enemy" layer in a 0.8 sphere half a unit
            // below; more than one starts a detour.
            if (_onePerSecond < Time.time)
            {
                var hit = Physics.OverlapSphere(transform.position + Vector3.down * 0.5f, 0.8f,
                    LayerMask.GetMask("Enemy"));
                if (hit.Length > 1)
                {
                    _tempSwim = true;
                    // Picks one of two sides at random: both move 2.5 to 4.5 along -X, and along Z
                    // either +2.5..+5.5 (Vector3.back times a negative number) or -2.5..-5.5.
                    var rand = UnityEngine.Random.Range(0, 2);
                    if (rand == 0)
                    {
                        _target = transform.position + Vector3.left * UnityEngine.Random.Range(2.5f, 4.5f) +
                                  Vector3.back * UnityEngine.Random.Range(-5.5f, -2.5f);
                    }
                    else
                    {
                        _target = transform.position + Vector3.left * UnityEngine.Random.Range(2.5f, 4.5f) +
                                  Vector3.back * UnityEngine.Random.Range(2.5f, 5.5f);
                    }

                    // The detour runs at y -0.5, below the raft target height.
                    _target = new Vector3(_target.x, -0.5f, _target.z);

                    if (GetAnimator().GetInteger("Action") == 5)
                    {
                        // Leaves the attack pose during the detour.
                        GetAnimator().SetInteger("Action", -1);
                    }
                }

                _onePerSecond = Time.time + 1;
            }

            if (_tempSwim)
            {
                // Within 0.1 of the detour point, the raft target is looked up again; if none is
                // found the detour point stays, and the exact-arrival check below ends the move
                // there.
                var distanceForTempTarget = (transform.position - _target).magnitude;
                if (distanceForTempTarget < 0.1f)
                {
                    var anyTarget = GetNearObject() + Vector3.down * 0.2f;
                    if (!float.IsNegativeInfinity(anyTarget.x))
                    {
                        _tempSwim = false;
                        _target = anyTarget;
                    }
                }
            }

            // Either ending condition is checked on every frame until OnEndMove clears
            // _moveToPlayer.
            var enemyCheck = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);
            if (enemyCheck.Length > 0)
            {
                OnEndMove();
            }
            else
            {
                if (transform.position == _target)
                {
                    OnEndMove();
                }
            }
        }

        /// <summary>
        /// Stops steering, turns toward a point 0.3 above the target over 0.5 seconds and reports
        /// Done.
        /// </summary>
        private void OnEndMove()
        {
            _moveToPlayer = false;
            transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        /// <summary>
        /// Searches 200 units on the attack layer, keeps only colliders whose y is exactly 0 and
        /// orders them by distance. The first one with a ConstructionInstance and no wall at its
        /// position wins; otherwise the nearest is used. The result keeps x and z and sets y to
        /// -0.15, and Vector3.negativeInfinity means nothing was found; callers test only x.
        /// </summary>
        public Vector3 GetNearObject()
        {
            var colliders = Physics.OverlapSphere(transform.position, 200, _layerForAttack);
            if (colliders.Length > 0)
            {
                var lootColliders = colliders.ToList()
                    .FindAll(f => f.transform.position.y == 0);

                if (lootColliders == null || lootColliders.Count == 0)
                {
                    return Vector3.negativeInfinity;
                }

                var target = lootColliders.OrderBy(f => Vector3.Distance(f.transform.position, transform.position));
                var firstTry = target.FirstOrDefault();
                foreach (var collider in target)
                {
                    var constructionInstance = collider.GetComponent<ConstructionInstance>();
                    if (constructionInstance != null)
                    {
                        if (!_builderHelper.HasWall(collider.transform.position))
                        {
                            firstTry = collider;
                            break;
                        }
                    }
                }

                if (firstTry != null)
                {
                    var pos = firstTry.transform.position;
                    return new Vector3(pos.x, -0.15f, firstTry.transform.position.z);
                }
                else
                {
                    return Vector3.negativeInfinity;
                }
            }

            Debug.Log("[SwimmerMove] Error find object for attack");
            return Vector3.negativeInfinity;
        }

        public void EndJump()
        {
            if (_endAnimation != null)
            {
                _endAnimation();
            }
        }

        public void EndSwim3()
        {
            _animator.SetInteger("Action", 7);
        }

        public void PlayJumpWater()
        {
            // PlaySound drops the clip while paused.
            if (_jumpSound != null)
            {
                PlaySound(_jumpSound);
            }
        }

        /// <summary>
        /// Acts only while swimming; touching layer 0 or 19 ends the move as if the target were
        /// reached.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (!_moveToPlayer)
            {
                return;
            }

            Debug.Log(other.gameObject.layer);

            if (other.gameObject.layer == 0 || other.gameObject.layer == 19)
            {
                Debug.Log("WALL");
                OnEndMove();
            }
        }
    }
}
