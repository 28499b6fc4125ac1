/*
 * Moves the player character each step from joystick input: walking, swimming, ladder climbing,
 * automatic jumps, footstep sounds and camera look. All of these build up one persistent velocity
 * that is handed to the Movement view. Signals subscribed in the constructor record the open
 * screen state and an optional auto-move target. Movement only runs while the screen state is
 * Portal. Step also watches the view's swimming flag, firing swim start and stop signals once per
 * change and adding up swim distance for statistics. StopMoving switches Step into a look-only
 * mode with narrower clamps.
 */
using System;
using Acme.Joys;
using Construct.Replace.Signals;
using Observer;
using Observer.Interfaces;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.GlobalMap.Data;
using Survival.Signals;
using Survival.Views;
using Survival.Windows;
using UnityEngine;

namespace Survival.Controllers
{
    public class MovementController : IStepable
    {
        /// <summary>
        /// Tuning values serialized inside the MovementControllerSettings asset and read once in
        /// the constructor.
        /// </summary>
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Layers tested by the overlap sphere in Move to decide whether a swimming, grounded
            /// character jumps automatically.
            /// </summary>
            public LayerMask Layer;

            [Header("Moving")]
            public float AntiBumpFactor = 0.75f;
            public float Walk = 2f;
            public float Swiming = 1f;
            public float Jump = 7f;
            public float Gravity = 20f;
            public float Radius = 0.5f;
            public float Run = 4f;

            [Header("Footsteps")]
            public float Footstep = 0.6f;
            public float Splash = 0.6f;
            
            [Header("Looking")]
            public float Yaw = 6f;
            public float Pitch = 3f;
            public float YawClamp = 360f;
            public float PitchClamp = 90f;

            [SerializeField]
            private AudioClip[] _water;

            [SerializeField]
            private AudioClip[] _raft;

            /// <summary>
            /// The int overload of Random.Range excludes its upper bound, so every index of _raft
            /// can be picked; an empty array makes the index 0 access throw.
            /// </summary>
            public AudioClip GetGround()
            {
                return _raft[UnityEngine.Random.Range(0, _raft.Length)];
            }

            /// <summary>
            /// Same selection as GetGround but over the _water clips, used while swimming.
            /// </summary>
            public AudioClip GetSwimming()
            {
                return _water[UnityEngine.Random.Range(0, _water.Length)];
            }
        }

        private readonly JoysPlayer _player;
        private readonly Movement _view;
        private readonly HideBeltBar _onHideBeltBar;
        private readonly Swimming _onSwimming;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly EventMessage _eventMessage;
        private readonly Settings _settings;
        private readonly PlayerLookAt _playerLookAt;
        private readonly ReplaceSignals _replaceSignals;
        private readonly CharacteristicChanged _characteristicChanged;

        /// <summary>
        /// Kept between steps, so while the character is off a ladder and not grounded, y keeps
        /// dropping by Gravity * deltaTime every step.
        /// </summary>
        private Vector3 _velocity;

        /// <summary>
        /// Realtime timestamp after which the next footstep sound may play.
        /// </summary>
        private float _last;
        private bool _swimming;
        private bool _jump;
        private bool _isPause;
        /// <summary>
        /// Swim distance not yet reported; it is flushed to statistics once it reaches 1 unit.
        /// </summary>
        private float _swimDistance;
        private Vector3 _oldPosition;
        private ScreenState _opened;
        private bool _disableMove;
        /// <summary>
        /// Auto-move state written by OnAutoMove; a null _autoTarget means no auto-move is running.
        /// </summary>
        private Transform _autoTarget;
        private float _minDistanceSqr;
        private float _turningTime;
        private float _startingTime;
        private Action _moveFinish;
        private readonly IObserverLite<Position> _playerPosition;

        public MovementController(Movement view, MovementControllerSettings movementControllerSettings,
            JoysPlayerSettings playerSettings, HideBeltBar onHideBeltBar,
            Swimming onSwimming, ScreenStateChange screenState, StatisticsAdd statisticsAdd, EventMessage eventMessage, PlayerLookAt playerLookAt,
            ReplaceSignals replaceSignals, AutoMove autoMove, ObserverManager observerManager,
            CharacteristicChanged characteristicChanged)
        {
            _onHideBeltBar = onHideBeltBar;
            _onSwimming = onSwimming;
            _statisticsAdd = statisticsAdd;
            _view = view;
            _settings = movementControllerSettings.Settings;
            _player = playerSettings.Joys;
            _eventMessage = eventMessage;
            _playerLookAt = playerLookAt;
            _replaceSignals = replaceSignals;
            _characteristicChanged = characteristicChanged;
            _playerPosition = observerManager.GetObserver<Position>("PlayerPosition");
            screenState.Listen(OnScreenStateChange);
            autoMove.Listen(OnAutoMove);
        }

        /// <summary>
        /// Stores the squared distance so MoveToTarget can compare against sqrMagnitude without a
        /// square root, e.g. minDistance 2 is stored as 4. _startingTime anchors the speed ramp and
        /// timeout in AutoMovement.
        /// </summary>
        private void OnAutoMove(Transform target, float minDistance, float turningTime, Action moveFinish)
        {
            _autoTarget = target;
            _minDistanceSqr = minDistance * minDistance;
            _turningTime = turningTime;
            _startingTime = Time.time;
            _moveFinish = moveFinish;
        }

        /// <summary>
        /// Any state other than Portal stops the character at once by pushing a zero velocity to
        /// the view, because Move itself does nothing outside Portal.
        /// </summary>
        private void OnScreenStateChange(ScreenState state)
        {
            _opened = state;
            if (_opened != ScreenState.Portal)
            {
                _velocity = Vector3.zero;
                _view.Move(ref _velocity);
            }
        }

        public bool IsOnIsland()
        {
            return _playerPosition.Value == Position.Island;
        }

        public bool IsPaused => false;

        /// <summary>
        /// Input handling runs first and the swimming check second, so a transition detected here
        /// affects speed only from the next step.
        /// </summary>
        public void Step()
        {
            if (!_disableMove)
            {
                Move();
                Footstep();
                Look();
            }
            else
            {
                LookLimited();
            }

            var swimming = _view.IsSwimming();
            // Runs only on the step where the view's swimming state differs from the cached one.
            if (_swimming != swimming)
            {
                SwimingEffect(swimming);
                // _swimming still holds the old value here, so ResetReplace fires when the
                // character enters the water.
                if (!_swimming)
                {
                    _replaceSignals.ResetReplace.Fire();
                }
                _swimming = swimming;
                _onHideBeltBar.Fire(swimming);
                _onSwimming.Fire(swimming);
                // Restarting from the current position keeps movement before the transition out of
                // the swim distance.
                _oldPosition = _view.transform.position;
                // _swimming is already updated, so leaving the water sends Append and entering
                // sends Skip.
                var eventType = !_swimming ? EventMessageType.Append : EventMessageType.Skip;
                _eventMessage.Fire("Swimming", eventType);
            }
            if (_swimming)
            {
                if (_view.transform.position != _oldPosition)
                {
                    _swimDistance += Vector3.Distance(_view.transform.position, _oldPosition);
                    _oldPosition = _view.transform.position;
                }

                // Small moves add up until they reach 1, e.g. 0.4 + 0.4 + 0.3 reports 1.1, and the
                // counter then resets to 0.
                if (_swimDistance >= 1f)
                {
                    _statisticsAdd.Fire("player.swimDistance", _swimDistance);
                    _swimDistance = 0;
                }
            }
        }

        private void SwimingEffect(bool on)
        {
            // Produces "Swimming.on" or "Swimming.off".
            var effectKey = "Swimming";
            effectKey += !on ? ".off" : ".on";
            _characteristicChanged.Fire(effectKey);
        }

        private void Move()
        {
            // Portal is the only screen state in which input moves the character.
            if (_opened == ScreenState.Portal)
            {
                // Walk speed applies out of water or on a ladder; Swiming applies in water.
                var speed = !_swimming || _view.UseLadder ? _settings.Walk : _settings.Swiming;
                var position = _view.Position;
                // More than 200 units from the world origin, walk speed becomes run speed; the
                // check compares values, so it also triggers if Swiming equals Walk.
                if (position.magnitude > 200f && speed == _settings.Walk)
                {
                    speed = _settings.Run;
                }
                if (!_view.UseLadder)
                {
                    _velocity.x = _player.Sideways.Value * speed;
                    _velocity.z = _player.Straight.Value * speed;
                    if (_view.Grounded)
                    {
                        _velocity.y = -_settings.AntiBumpFactor;
                        // Auto-jump check: for each collider within Radius on Layer, Vector2.Angle
                        // (0–180) between the direction to the collider and the horizontal
                        // velocity is tested. A jump happens in the 0–30, 60–120 or 150–180 degree
                        // bands, because && binds tighter than ||. For example, an obstacle
                        // straight ahead (0) or to the side (90) triggers a jump, but one at 45
                        // does not.
                        if (_swimming && _velocity.sqrMagnitude > 0f)
                        {
                            var overlapSphere = Physics.OverlapSphere(_view.Position, _settings.Radius, _settings.Layer);
                            if (overlapSphere != null && overlapSphere.Length > 0)
                            {
                                foreach (var collider in overlapSphere)
                                {
                                    Vector2 playerPos = new Vector2(_view.Position.x, _view.Position.z);
                                    Vector2 targetPos = new Vector2(collider.transform.position.x, collider.transform.position.z);
                                    Vector2 toTarget = targetPos - playerPos;
                                    Vector2 playerVelocity = new Vector2(_velocity.x, _velocity.z);
                                    float result = Vector2.Angle(toTarget, playerVelocity);
                                
                                    if (playerVelocity.sqrMagnitude > 0f)
                                    {
                                        if (result <= 30 || result >= 60 && result <= 120 || result >= 150)
                                        {
                                            _velocity.y = _settings.Jump;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Runs after input has set x and z so it can tell whether the player is
                    // steering. Gravity comes after, so a jump started this step is already
                    // reduced by one gravity step.
                    AutoMovement(speed);
                    _velocity.y -= _settings.Gravity * Time.deltaTime;
                }
                else
                {
                    // On a ladder near the ground (under 0.4) and pulling back, Straight moves the
                    // character along z to step off. Otherwise Straight climbs along y and z is
                    // held at zero.
                    if (_view.UseLadder && _view.GroundDistance < 0.4 && _player.Straight.Value < 0f)
                    {
                        _velocity.z = _player.Straight.Value * speed;
                        _velocity.y = 0f;
                    }
                    else
                    {
                        _velocity.y = _player.Straight.Value * speed;
                        _velocity.z = 0f;
                    }
                    _velocity.x = _player.Sideways.Value * speed;
                }
                // Passed by ref, so any change the view makes to the velocity is kept for the next
                // step.
                _view.Move(ref _velocity);
            }
        }

        /// <summary>
        /// Any manual input (non-zero x, z or yaw) cancels auto-move without calling _moveFinish.
        /// Otherwise the character is turned toward the target, and speed ramps from 0 to full over
        /// 0.5 s (Lerp clamps t at 1). Auto-move ends once elapsed / 0.5 exceeds _turningTime. For
        /// example, with turningTime 2 it finishes after 1 s, and at 0.25 s it moves at half speed.
        /// </summary>
        private void AutoMovement(float speed)
        {
            if (_velocity.x != 0f || _velocity.z != 0f || _player.Yaw.Value != 0f)
            {
                _autoTarget = null;
                return;
            }
            if (_autoTarget == null)
            {
                return;
            }
            _playerLookAt.Fire(_autoTarget.position, _turningTime);
            if ((Time.time - _startingTime) / 0.5f > _turningTime)
            {
                _moveFinish?.Invoke();
                _autoTarget = null;
                return;
            }
            MoveToTarget(Mathf.Lerp(0f, speed, (Time.time - _startingTime) / 0.5f));
        }

        /// <summary>
        /// Finishes and calls _moveFinish once within the minimum distance; otherwise drives z, the
        /// same axis as Straight input.
        /// </summary>
        private void MoveToTarget(float speed)
        {
            var targetPos = _autoTarget.position;
            var playerPos = _view.gameObject.transform.position;
            if ((targetPos - playerPos).sqrMagnitude < _minDistanceSqr)
            {
                _moveFinish?.Invoke();
                _autoTarget = null;
                return;
            }
            _velocity.z = speed;
        }

        /// <summary>
        /// Plays only while grounded and actually moving, then blocks further sounds for the
        /// interval. For example, a step at 10.0 s with Footstep 0.6 allows the next one after 10.6
        /// s.
        /// </summary>
        private void Footstep()
        {
            if (_view.Grounded)
            {
                if (Time.realtimeSinceStartup - _last > 0f)
                {
                    if (_view.Velocity.sqrMagnitude > 0f)
                    {
                        var clip = !_swimming ? _settings.GetGround() : _settings.GetSwimming();
                        _last = Time.realtimeSinceStartup + (!_swimming ? _settings.Footstep : _settings.Splash);
                        _view.Play(clip);
                    }
                }
            }
        }

        private void Look()
        {
            _view.Yaw(_player.Yaw.Value * _settings.Yaw * _player.Sensitivity, _settings.YawClamp);
            _view.Pitch(_player.Pitch.Value * _settings.Pitch * _player.Sensitivity, _settings.PitchClamp);
        }

        /// <summary>
        /// Used while movement is disabled: yaw and pitch still respond, but with fixed clamps of
        /// 30 and 60 instead of the settings.
        /// </summary>
        private void LookLimited()
        {
            _view.Yaw(_player.Yaw.Value * _settings.Yaw * _player.Sensitivity, 30f);
            _view.Pitch(_player.Pitch.Value * _settings.Pitch * _player.Sensitivity, 60f);
        }

        /// <summary>
        /// true makes Step skip Move, Footstep and Look (only LookLimited runs), while swimming
        /// detection continues.
        /// </summary>
        public void StopMoving(bool stop)
        {
            _disableMove = stop;
        }

        public void SetPosition(Vector3 position)
        {
            _view.SetPosition(position);
        }
        
        /// <summary>
        /// Teleports first, then asks for a turn toward see over timeSeeRotate seconds.
        /// </summary>
        public void SetPositionAndLookAt(Vector3 position, Vector3 see, float timeSeeRotate = 0.5f)
        {
            SetPosition(position);
            _playerLookAt.Fire(see, timeSeeRotate);
        }

        public Vector3 GetPosition()
        {
            // Unity's bool conversion treats a destroyed view as false, which gives Vector3.zero.
            return !_view ? Vector3.zero : _view.Position;
        }

        public void LookAt(Vector3 position)
        {
            _view.LookAt(position);
        }
    }
}
