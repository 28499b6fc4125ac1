/*
 * Drives a shark as a state machine advanced from Update. Calls from outside (Idle,
 * MoveToNearObject, MoveTo, StartAnimation with the die index) set a State, and each frame runs
 * that state's step. Each action ends in Done, which sets the state to None and fires
 * EnemyActionDone with the shark's uid and an outcome: AddAction when a swimming player comes
 * within detect range, Done on arrival or bite, and Fail when there is no target or the player
 * leaves the water. Pause freezes this transform's DOTween tweens and the animator, and Update
 * does nothing while paused.
 */
using System;
using Construct.Controllers;
using Construct.Model;
using DefaultNamespace.Survival.Ai.Enemy;
using DefaultNamespace.Survival.Ai.Enemy.Interfaces;
using DG.Tweening;
using Survival.Signals;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Ai.EnemyShark
{
    public class SharkMove : MonoBehaviour, IEnemyMove, IEnemyAct
    {
        private const int DIE_ANIMATION = 1;
        /// <summary>
        /// Added to the circling radius when Idle got "newplayer", which also turns off the
        /// circle's player check.
        /// </summary>
        private const float NEW_PLAYER_DISTANCE = 6f;
        /// <summary>
        /// Radians added to the shark's current angle around the world origin to pick its next swim
        /// point, so it keeps moving round the circle.
        /// </summary>
        private const float LOOK_AHEAD = 0.35f;

        [SerializeField] private float _speed = 1f;
        [SerializeField] private float _depth = -0.5f;
        /// <summary>
        /// Serves both as the bite range to the player in Chase and as the stand-off from a
        /// construction in SwimToRaft.
        /// </summary>
        [SerializeField] private float _distanceForBite = 1.5f;
        [SerializeField] private float _distanceForDetectPlayer = 10f;
        [SerializeField] private float _timeForDie = 2f;

        [Inject] private EnemyActionDone _enemyActionDone;
        [Inject] private Builder _builder;
        [Inject] private Movement _player;

        private enum State
        {
            None,
            Idle,
            ToRaft,
            ToPlayer,
            Die
        }

        private Animator _animator;
        private State _state;
        private string _uid;
        private bool _isPause;
        private bool _newPlayer;
        private float _idleSpeed = 1f;
        private float _acceleration = 1f;
        private float _dieTimer;
        private GameObject _target;
        private Action _endAnimation;
        /// <summary>
        /// An outcome fired on the next unpaused Update; MoveToNearObject queues Fail here, so its
        /// caller gets null before the event arrives.
        /// </summary>
        private TypeEndAction? _pending;

        /// <summary>
        /// parameters[0] is parsed as the idle speed factor (a missing or unparseable value keeps
        /// 1); parameters[1] equal to "newplayer" widens the circle. For example, Idle("2",
        /// "newplayer") swims at twice the speed, 6 units further out.
        /// </summary>
        public void Idle(params string[] parameters)
        {
            _idleSpeed = 1f;
            if (parameters.Length > 0)
            {
                if (float.TryParse(parameters[0], out var speed))
                {
                    _idleSpeed = speed;
                }
            }

            _newPlayer = parameters.Length > 1 && parameters[1] == "newplayer";
            _target = null;
            _state = State.Idle;
            SetAction(0);
        }

        public void Move(Vector3 point, float time)
        {
            // Tweened with DOTween apart from the state machine; Pause and Resume stop and restart
            // it along with the other tweens on this transform.
            transform.DOMove(point, time);
        }

        /// <summary>
        /// Sets the animator's Action integer. Only DIE_ANIMATION also starts dying: over
        /// _timeForDie the shark rises to y 0 and rolls 180 degrees about z, and Dying invokes
        /// endAnimation when the timer runs out.
        /// </summary>
        public void StartAnimation(int index, Action endAnimation = null)
        {
            _endAnimation = endAnimation;
            SetAction(index);
            if (index != DIE_ANIMATION)
            {
                return;
            }

            _state = State.Die;
            _dieTimer = _timeForDie;
            transform.DOMoveY(0f, _timeForDie);
            transform.DORotate(new Vector3(0f, transform.eulerAngles.y, 180f), _timeForDie);
        }

        /// <summary>
        /// Fires the animator trigger named uid and stores endAnimation; the state is unchanged,
        /// and this class invokes the callback only from Dying.
        /// </summary>
        public void StartAnimation(string uid, Action endAnimation = null)
        {
            _endAnimation = endAnimation;
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.SetTrigger(uid);
            }
        }

        /// <summary>
        /// Targets the nearest construction at water level. If there is none, the state becomes
        /// None and Fail is queued for the next frame.
        /// </summary>
        public GameObject MoveToNearObject(float acceleration, Action endMove = null)
        {
            _acceleration = acceleration;
            _target = GetNearObject();
            if (_target == null)
            {
                _state = State.None;
                _pending = TypeEndAction.Fail;
                return null;
            }

            _state = State.ToRaft;
            SetAction(0);
            return _target;
        }

        /// <summary>
        /// Chases the player; acceleration multiplies the idle speed left by the last Idle call.
        /// </summary>
        public void MoveTo(float acceleration, Action startAttack = null)
        {
            _acceleration = acceleration;
            _target = null;
            _state = State.ToPlayer;
            SetAction(0);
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

        /// <summary>
        /// A dying shark keeps State.Die, so it still finishes its fall and fires its Done; any
        /// queued outcome is dropped.
        /// </summary>
        public void Stop()
        {
            if (_state != State.Die)
            {
                _state = State.None;
            }

            _pending = null;
        }

        public void Pause()
        {
            // this == null is Unity's destroyed-object check, so calls on a destroyed shark do
            // nothing; repeated Pause calls return early.
            if (_isPause || this == null)
            {
                return;
            }

            _isPause = true;
            transform.DOPause();
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 0f;
            }
        }

        public void Resume()
        {
            if (!_isPause || this == null)
            {
                return;
            }

            _isPause = false;
            transform.DOPlay();
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.speed = 1f;
            }
        }

        private void Update()
        {
            if (_isPause)
            {
                return;
            }

            // A queued outcome is fired before any state work and uses up that frame.
            if (_pending != null)
            {
                var pending = _pending.Value;
                _pending = null;
                Done(pending);
                return;
            }

            switch (_state)
            {
                case State.Idle:
                    Circle();
                    break;
                case State.ToRaft:
                    SwimToRaft();
                    break;
                case State.ToPlayer:
                    Chase();
                    break;
                case State.Die:
                    Dying();
                    break;
            }
        }

        private void Circle()
        {
            // The radius is the builder's recommended distance, plus 6 with newplayer. For
            // example, at distance 8, a shark at angle 0 heads for about (7.51, _depth, 2.74),
            // since cos 0.35 ≈ 0.939 and sin 0.35 ≈ 0.343.
            var radius = _builder.GetRecommenedDistance() + (_newPlayer ? NEW_PLAYER_DISTANCE : 0f);
            var position = transform.position;
            var angle = Mathf.Atan2(position.z, position.x) + LOOK_AHEAD;
            var point = new Vector3(Mathf.Cos(angle) * radius, _depth, Mathf.Sin(angle) * radius);
            SwimTo(point, _idleSpeed);

            // Done sets the state to None, so AddAction fires at most once per Idle call.
            if (!_newPlayer && IsPlayerNear())
            {
                Done(TypeEndAction.AddAction);
            }
        }

        private void SwimToRaft()
        {
            if (_target == null)
            {
                Done(TypeEndAction.Fail);
                return;
            }

            if (IsPlayerNear())
            {
                Done(TypeEndAction.AddAction);
                return;
            }

            var piece = _target.transform.position;
            // The approach point lies _distanceForBite out from the piece, along the line toward
            // the shark. If the shark is straight above the piece, the direction from the origin
            // is used instead; if the piece is also at the origin, normalized gives zero and the
            // point is the piece itself.
            var outward = new Vector3(transform.position.x - piece.x, 0f, transform.position.z - piece.z);
            if (outward.sqrMagnitude < 0.0001f)
            {
                outward = new Vector3(piece.x, 0f, piece.z);
            }

            var point = piece + outward.normalized * _distanceForBite;
            point.y = _depth;
            // On arrival the shark faces the piece and the action ends with Done.
            if (SwimTo(point, _idleSpeed * _acceleration))
            {
                transform.LookAt(new Vector3(piece.x, _depth, piece.z));
                Done(TypeEndAction.Done);
            }
        }

        private void Chase()
        {
            if (!_player.IsSwimming())
            {
                Done(TypeEndAction.Fail);
                return;
            }

            var player = _player.transform.position;
            var point = new Vector3(player.x, _depth, player.z);
            SwimTo(point, _idleSpeed * _acceleration);
            // The bite range is tested on the flat distance after moving, so the frame that closes
            // the gap ends the action.
            if (FlatDistance(player) <= _distanceForBite)
            {
                Done(TypeEndAction.Done);
            }
        }

        private void Dying()
        {
            // Counts down in scaled time. At zero the state clears first, so Update stops calling
            // Dying, and then endAnimation runs and Done fires.
            _dieTimer -= Time.deltaTime;
            if (_dieTimer > 0f)
            {
                return;
            }

            _state = State.None;
            _endAnimation?.Invoke();
            _enemyActionDone.Fire(_uid, TypeEndAction.Done);
        }

        private bool SwimTo(Vector3 point, float speed)
        {
            // Moves at most _speed × speed × deltaTime; for example, _speed 1 and speed 2 at 60
            // fps gives about 0.033 units a frame.
            transform.position = Vector3.MoveTowards(transform.position, point, _speed * speed * Time.deltaTime);
            var look = new Vector3(point.x, transform.position.y, point.z);
            // Skips LookAt when the flat target is right at the shark, which would give a zero
            // look direction.
            if ((look - transform.position).sqrMagnitude > 0.0001f)
            {
                transform.LookAt(look);
            }

            // Arrival means within 0.05 units (0.0025 squared), height difference included.
            return (transform.position - point).sqrMagnitude < 0.0025f;
        }

        private bool IsPlayerNear()
        {
            return _player != null && _player.IsSwimming() &&
                   FlatDistance(_player.transform.position) <= _distanceForDetectPlayer;
        }

        private float FlatDistance(Vector3 point)
        {
            var delta = point - transform.position;
            delta.y = 0f;
            return delta.magnitude;
        }

        private void Done(TypeEndAction type)
        {
            _state = State.None;
            _enemyActionDone.Fire(_uid, type);
        }

        private GameObject GetNearObject()
        {
            ConstructionInstance nearest = null;
            var distance = float.MaxValue;
            foreach (var instance in _builder.GetConstructions())
            {
                // Only constructions with y within 0.01 of zero count, and null entries are
                // skipped; on equal distances the first one found is kept.
                if (instance == null || Mathf.Abs(instance.transform.position.y) > 0.01f)
                {
                    continue;
                }

                var current = FlatDistance(instance.transform.position);
                if (current < distance)
                {
                    distance = current;
                    nearest = instance;
                }
            }

            return nearest != null ? nearest.gameObject : null;
        }

        private void SetAction(int index)
        {
            var animator = GetAnimator();
            if (animator != null)
            {
                animator.SetInteger("Action", index);
            }
        }

        private Animator GetAnimator()
        {
            // Cached on first use; the this != null check avoids GetComponent on a destroyed
            // object.
            if (_animator == null && this != null)
            {
                _animator = GetComponent<Animator>();
            }

            return _animator;
        }
    }
}
