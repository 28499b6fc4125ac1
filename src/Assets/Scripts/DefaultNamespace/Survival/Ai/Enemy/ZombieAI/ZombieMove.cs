/*
 * Zombie movement, driven by an Animator integer named Action and by manual per-frame motion. Idle
 * plays a sound and arms a timer; when it expires, Update fires PlayerLookAt with the zombie's
 * position, unless the zombie is swimming or has already heard a look-at through Listen. MoveTo
 * aims at the nearest collider on the attack layers and hops up; Swim then lets Update run
 * RaftAttack each frame until the zombie touches or reaches the target, or enters a trigger on
 * layer 0 or 19. OnEndMove then settles it and fires EnemyActionDone with the uid from SetUid.
 * StartAnimation(int) stores a callback that EndJump runs.
 */
using System;
using System.Linq;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using UnityEngine;
using Zenject;

namespace DefaultNamespace.Survival.Ai.Enemy.ZombieAI
{
    using global::Survival.Signals;
    using Object = UnityEngine.Object;

    public class ZombieMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private PlayerLookAt _lookAt;
        
        [SerializeField] private float _speed;
        [SerializeField] private LayerMask _layerForAttack;
        [SerializeField] private float _distanceForDetectRaft;

        [SerializeField] private AudioClip _idleSound;
        [SerializeField] private AudioClip _jumpSound;
        [SerializeField] private AudioClip _swimSound;
        [SerializeField] private float _startTime;

        private Animator _animator;
        private AudioSource _audio;
        private int _actionIndex;
        private Action _endAnimation;
        private Vector3 _target;
        private float _acceleration;
        private bool _moveToPlayer;
        private bool _isPause;
        /// <summary>
        /// The time at which Update fires the look-at signal; 0 means the timer is not armed.
        /// </summary>
        private float _timeToStart;
        private string _uid;
        private bool _alreadyLookAt;

        /// <summary>
        /// Action 0 returns the Animator to idle, and the look-at timer is set to now plus
        /// _startTime.
        /// </summary>
        public void Idle(params string[] parameters)
        {
            _moveToPlayer = false;
            _actionIndex = -1;
            GetAnimator().SetInteger("Action", 0);
            PlaySound(_idleSound);

            _timeToStart = Time.time + _startTime;

        }

        /// <summary>
        /// Only switches the Animator to Action 1. The point and time arguments are not read and
        /// nothing moves.
        /// </summary>
        public void Move(Vector3 point, float time)
        {
            Debug.Log("move zombie");
            GetAnimator().SetInteger("Action", 1);
        }

        public void StartAnimation(int index, Action endAnimation)
        {
            _actionIndex = index;
            _endAnimation = endAnimation;
            GetAnimator().SetInteger("Action", index);
            // Index 2 also starts the looping swim sound.
            if (index == 2)
            {
                PlaySoundLoop(_swimSound);
            }
        }

        public void StartAnimation(string uid, Action endAnimation = null)
        {
        }

        public GameObject MoveToNearObject(float acceleration, Action endMove)
        {
            return null;
        }

        /// <summary>
        /// The target sits 0.2 below the found object. The 0.4 upward hop over 0.25 s runs first,
        /// and only its completion sets _moveToPlayer through Swim, so Update does not move the
        /// zombie during the hop.
        /// </summary>
        public void MoveTo(float acceleration, Action startAttack = null)
        {
            _acceleration = acceleration;
            _target = GetNearObject() + Vector3.down * 0.2f;
            transform.DOMove(transform.position + Vector3.up * 0.4f, 0.25f).OnComplete(Swim);
        }

        public void SetUid(string uid)
        {
            _uid = uid;
        }

        public void Listen()
        {
            _lookAt.Listen(OnLookAt);
        }

        public void Unlisten()
        {
            _lookAt.Unlisten(OnLookAt);
        }

        private void OnLookAt(Vector3 arg1, float arg2)
        {
            _alreadyLookAt = true;
        }

        public void Stop()
        {
        }

        /// <summary>
        /// Re-arms the look-at timer from the moment of pausing, even if it had already fired or
        /// was never armed. Update returns early while paused, so a pause longer than _startTime
        /// makes it fire on the first frame after Resume, unless the zombie is swimming or has
        /// already heard a look-at.
        /// </summary>
        public void Pause()
        {
            Debug.Log("PAUSE");
            if (_isPause) return;

            _timeToStart = Time.time + _startTime;
            Animator tempAnimator = GetAnimator();
            if (tempAnimator != null)
                tempAnimator.speed = 0;

            _isPause = true;
            if (_audio != null)
                _audio.Pause();
        }

        private Animator GetAnimator()
        {
            if (this != null && gameObject != null && _animator == null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }

        public void Resume()
        {
            Debug.Log("RESUME");
            if (!_isPause) return;
            Animator tempAnimator = GetAnimator();
            if (tempAnimator != null)
                tempAnimator.speed = 1;

            _isPause = false;
            if (_audio != null)
                _audio.UnPause();

        }

        private void PlaySound(AudioClip clip)
        {
            if (_isPause) return;
            if (_audio == null)
            {
                _audio = GetComponent<AudioSource>();
            }

            _audio.PlayOneShot(clip);
        }

        private void PlaySoundLoop(AudioClip clip)
        {
            _audio.clip = clip;
            _audio.loop = true;
            _audio.Play();
        }

        private void StopSoundLoop()
        {
            _audio.loop = false;
            _audio.Stop();
        }

        private void Swim()
        {
            _moveToPlayer = true;
        }

        /// <summary>
        /// While paused, neither the swim step nor the look-at timer advances.
        /// </summary>
        private void Update()
        {
            if (_isPause) return;

            if (_moveToPlayer)
            {
                RaftAttack();
            }

            // Zeroing _timeToStart makes the signal fire once per arming.
            if (_timeToStart != 0 && _timeToStart < Time.time && !_moveToPlayer && !_alreadyLookAt)
            {
                _timeToStart = 0;
                _lookAt.Fire(transform.position, 0.5f);
            }
        }

        private void RaftAttack()
        {
            // The distance per frame scales with frame time and with the acceleration from MoveTo.
            // For example, _speed 2, acceleration 4 and a 0.02 s frame give 0.16 units.
            // MoveTowards never overshoots, so the exact equality check below succeeds on arrival.
            var tempSpeed = _speed * Time.deltaTime * _acceleration;
            transform.position = Vector3.MoveTowards(transform.position, _target, tempSpeed);
            transform.LookAt(_target);
            var tempCol = Physics.OverlapSphere(transform.position, _distanceForDetectRaft, _layerForAttack);
            // A wider sphere, 4 units beyond the contact radius, switches the Animator to Action 5
            // as the zombie closes in. The != 5 check stops it from setting the value every frame.
            if (GetAnimator().GetInteger("Action") != 5)
            {
                var tempCollilder = Physics.OverlapSphere(transform.position, _distanceForDetectRaft + 4, _layerForAttack);
                if (tempCollilder.Length > 0)
                {
                    GetAnimator().SetInteger("Action",5);
                }
            }
            // Contact within _distanceForDetectRaft ends the move before the target point is
            // reached.
            if (tempCol.Length > 0)
            {
                OnEndMove();
                return;
            }

            if (transform.position == _target)
            {
                OnEndMove();
            }
        }

        /// <summary>
        /// Clearing _moveToPlayer first stops both RaftAttack and the trigger check, so each move
        /// is reported once. The zombie turns toward a point just above the target and sinks to a y
        /// of -0.15.
        /// </summary>
        private void OnEndMove()
        {
            _moveToPlayer = false;
            transform.DOLookAt(_target + Vector3.up * 0.3f, 0.5f);
            transform.DOMoveY(-0.15f, 0.15f);
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        /// <summary>
        /// Searches 200 units around on the attack layers and keeps only colliders whose transform
        /// sits exactly at y 0, then returns the closest one's position. With none found it returns
        /// its own position, so MoveTo aims just below where it stands.
        /// </summary>
        public Vector3 GetNearObject()
        {
            var tempcol = Physics.OverlapSphere(transform.position, 200, _layerForAttack);
            if (tempcol.Length > 0)
            {
                var tempCollider = tempcol.ToList();
                tempCollider = tempCollider.FindAll(f => f.transform.position.y == 0f);
                var temp = tempCollider.OrderBy(f => Vector3.Distance(f.transform.position, this.transform.position));
                var result = temp.FirstOrDefault();
                if (result != null)
                    return result.transform.position;
            }

            Debug.Log("[SharkMove] Error find object for attack");
            return transform.position;
        }

        public void EndJump()
        {
            if (_endAnimation != null)
            {
                _endAnimation.Invoke();
            }
        }

        public void PlayJumpWater()
        {
            PlaySound(_jumpSound);
        }

        /// <summary>
        /// Counts only while swimming. Touching an object on layer 0 or 19 ends the move as if the
        /// target had been reached.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
             if(!_moveToPlayer) return;
            Debug.Log(other.gameObject.layer);
            if (other.gameObject.layer == 0 || other.gameObject.layer == 19)
            {
                Debug.Log("WALL");
                OnEndMove();
            }
        }
    }
}
