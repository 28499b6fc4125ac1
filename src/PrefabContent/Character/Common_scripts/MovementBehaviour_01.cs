/*
 * Drives a first-person character through a CharacterController and keeps its look angles, ladder
 * contact and audio feedback. Callers pass a local-space velocity to Move, which turns it into
 * world space and records whether the character touched ground. Yaw and Pitch add to stored angles
 * and rotate the root and its first child relative to the rotation captured in Awake. Signals
 * subscribed in Awake play a damage sound, arm a tutorial look check, start a timed turn toward a
 * point that LateUpdate steps through, and unsubscribe on level unload. Ladder contact is tracked
 * by EnterLadder and ExitLadder and read through UseLadder.
 */
namespace Survival.Views
{
    using System.Collections;
    using UnityEngine;
    using Zenject;
    using Survival.GlobalMap.Data;
    using Survival.Signals;
    using System;
    using LoadLevelManager.Signals;
    using System.Collections.Generic;
    using Observer;
    using global::Other;

    [RequireComponent(typeof(CharacterController))]
    public class Movement : MonoBehaviour
    {
        [SerializeField] private AudioSource _audio;
        [SerializeField] private AudioClip _getDamageAudioClip;

        /// <summary>
        /// Injected signal hubs; Awake subscribes to them and Dispose unsubscribes, so injection
        /// must finish before Awake runs.
        /// </summary>
        [Inject] private Damage _onDamage;
        [Inject] private TutorialStepDone _stepDone;
        [Inject] private PlayerLookAt _playerLookAt;
        [Inject] private UnloadLevel _unloadLevel;
        [Inject] private ObserverManager _observerManager;

        private CharacterController _controller;
        /// <summary>
        /// Local rotation captured in Awake; both Yaw and Pitch build on it instead of adding to
        /// the current rotation.
        /// </summary>
        private Quaternion _rotation;
        private Transform _transform;
        /// <summary>
        /// First child of the root; Awake needs the object to have at least one child, and only
        /// this child takes pitch.
        /// </summary>
        private Transform _child;
        private bool _grounded;
        private float _yaw;
        private float _pitch;
        private RaycastHit _hit;
        /// <summary>
        /// Set by the "Move" tutorial step; Update then watches the child's heading and clears it
        /// after firing "Look".
        /// </summary>
        private bool _tutorial;
        /// <summary>
        /// First WaterMove in the scene; its Y position is the water level, or 0 when there is
        /// none.
        /// </summary>
        private WaterMove _water;
        /// <summary>
        /// Turn-animation state written by FocusOn and consumed frame by frame in LateUpdate.
        /// </summary>
        private bool _isRotaion;
        private Vector2 _rotateDelta;
        private int _rotateCount;
        private float _neededPitch;
        private float _neededYaw;
        private bool _touchLadder;
        /// <summary>
        /// Horizontal angle in degrees between the character's forward and the direction to the
        /// first ladder; Update refreshes it only while a ladder is touched.
        /// </summary>
        private float _lookAngle;
        private List<GameObject> _usedLadder = new List<GameObject>();
        private bool _hasFocus = true;

        #region Properties

        /// <summary>
        /// Distance from the sphere cast in IsSwimming; it only changes when IsSwimming is called.
        /// </summary>
        public float GroundDistance { get; private set; }
        /// <summary>
        /// Ladder counts as used only while facing it: an angle of 0 (straight at it) passes, 180
        /// (back turned) fails.
        /// </summary>
        public bool UseLadder => _touchLadder && _lookAngle < 150f;

        public bool Grounded => _grounded;

        /// <summary>
        /// Caches the transform lazily so the position can be read even before Awake has run.
        /// </summary>
        public Vector3 Position {
            get
            {
                if(_transform == null) _transform = transform;
                return _transform.position;
            }
        }

        #endregion

        #region Unity Methods

        private void Awake()
        {
            _controller = GetComponent<CharacterController>();
            _transform = transform;
            _child = _transform.GetChild(0);
            _rotation = transform.localRotation;
            _water = FindObjectOfType<WaterMove>();
            _onDamage.Listen(PlayAudio);
            _stepDone.Listen(OnTouch);
            _playerLookAt.Listen(FocusOn);
            _unloadLevel.Listen(Dispose);
            // Character height follows the "PlayerPosition" observer; see ChangePlayerPosition.
            _observerManager.GetObserver<Position>("PlayerPosition").Update += ChangePlayerPosition;
        }

        public void SetPosition(Vector3 position)
        {
            if(_transform == null) _transform = transform;
            _transform.position = position;
        }

        public void LookAt(Vector3 position)
        {
            if (_transform == null) _transform = transform;
            _transform.LookAt(position);
        }

        #endregion

        public Vector3 Velocity => _controller.velocity;

        /// <summary>
        /// Adds the angle to the stored yaw, clamps it, then rebuilds the root rotation about the
        /// up axis. Example: yaw 80, angle 15, clamp 90 gives 95, clamped to 90.
        /// </summary>
        public void Yaw(float angle, float clamp)
        {
            _yaw = Clamp(_yaw + angle, clamp);
            _transform.localRotation = _rotation * Quaternion.AngleAxis(_yaw, Vector3.up);
        }

        /// <summary>
        /// Same scheme as Yaw but about the left axis and applied only to the child, so the root
        /// stays upright while the child tilts.
        /// </summary>
        public void Pitch(float angle, float clamp)
        {
            _pitch = Clamp(_pitch + angle, clamp);
            _child.localRotation = _rotation * Quaternion.AngleAxis(_pitch, Vector3.left);
        }

        #region private
        private void ChangePlayerPosition(Position position)
        {
            // Island gives a 1.6 high controller; every other position gives 1.2.
            bool isIsland = position == Survival.GlobalMap.Data.Position.Island? true : false;
            if (_controller)
                _controller.height = isIsland ? 1.6f : 1.2f;
        }

        /// <summary>
        /// Runs on the unload signal and removes all four signal listeners, including its own.
        /// </summary>
        private void Dispose()
        {
            _onDamage.Unlisten(PlayAudio);
            _stepDone.Unlisten(OnTouch);
            _playerLookAt.Unlisten(FocusOn);
            _unloadLevel.Unlisten(Dispose);
        }

        /// <summary>
        /// Only damage above 2 plays the clip: 2 stays silent, 3 plays it.
        /// </summary>
        private void PlayAudio(string s, int damage)
        {
            if(damage > 2)
            Play(_getDamageAudioClip);
        }

        private void OnTouch(string uid)
        {
            if(uid == "Move")
                _tutorial = true;
        }

        public void Play(AudioClip clip)
        {
            _audio.PlayOneShot(clip);
        }

        /// <summary>
        /// The velocity is per second in local space; multiplying by deltaTime makes it a per-frame
        /// world offset. Grounded is true only when this move hit something below.
        /// </summary>
        public void Move(ref Vector3 velocity)
        {
            var flags = _controller.Move(_transform.TransformDirection(velocity) * Time.deltaTime);
            _grounded = (flags & CollisionFlags.CollidedBelow) != 0;
        }

        /// <summary>
        /// Wraps once by 360 when the angle leaves ±360, then clamps to ±half. Example: 370 with
        /// half 80 becomes 10; -400 becomes -40.
        /// </summary>
        private static float Clamp(float angle, float half)
        {
            if (angle < -360F) angle += 360F;
            if (angle > 360F) angle -= 360F;
            return Mathf.Clamp(angle, -half, half);
        }

        /// <summary>
        /// Casts a 0.25 radius sphere down up to 10 units on the Foundation layer only to refresh
        /// GroundDistance; the result is decided solely by the character's Y being at or below the
        /// water level.
        /// </summary>
        public bool IsSwimming()
        {
            Physics.SphereCast(transform.position, 0.25f, -transform.up, out _hit, 10, LayerMask.GetMask("Foundation"));
            GroundDistance = _hit.distance;
            var swim = transform.position.y <= WaterLevel();
            return swim;
        }

        public float WaterLevel()
        {
            return _water == null ? 0 : _water.transform.position.y;
        }
        #endregion

        void Update()
        {
            // Focus loss skips ladder and tutorial checks; LateUpdate keeps running.
            if (!_hasFocus) return;
            if (_touchLadder)
            {
                // Only the first ladder in the list is measured, in the XZ plane so height does
                // not affect the angle.
                var targetPos = new Vector2(_usedLadder[0].transform.position.x, _usedLadder[0].transform.position.z);
                var pers = new Vector2(transform.position.x, transform.position.z);
                var forward = new Vector2(transform.forward.x, transform.forward.z);
                var diff = (targetPos - pers);
                _lookAngle = Vector2.Angle(forward, diff);
            }
            if (_tutorial)
            {
                // Child's world heading must sit in (340, 345) or (15, 20) degrees; once it does,
                // "Look" fires a single time.
                if (_child.eulerAngles.y > 340 && _child.eulerAngles.y < 345 || _child.eulerAngles.y > 15 && _child.eulerAngles.y < 20)
                {
                    _tutorial = false;
                    _stepDone.Fire("Look");
                }
            }
        }

        /// <summary>
        /// Spends _rotateCount frames adding _rotateDelta, then snaps to the target angles. Only
        /// the stored angles change here; transforms pick them up on the next Yaw or Pitch call.
        /// </summary>
        private void LateUpdate()
        {
            if (!_isRotaion) return;
            if(_rotateCount > 0)
            {
                _rotateCount--;
                _yaw += _rotateDelta.x;
                _pitch += _rotateDelta.y;
                return;
            }
            _yaw = _neededYaw;
            _pitch = _neededPitch;
            _isRotaion = false;
        }

        /// <summary>
        /// Computes the target angles toward a world point and splits the difference into equal
        /// per-frame steps for LateUpdate.
        /// </summary>
        void FocusOn(Vector3 position, float time) {
            if(_child == null) return;
            _isRotaion = true;
            Vector3 lookVec = position - _child.position;
            Vector3 yawPicth = Quaternion.LookRotation(lookVec.normalized, _child.up).eulerAngles;
            // Converts Unity's 0–360 X angle into this pitch sign: 350 becomes 10 and 20 becomes
            // -20.
            _neededPitch = yawPicth.x > 180 ? 360 - yawPicth.x : -yawPicth.x;
            float rotateTime = 1;
            _neededYaw = yawPicth.y;
            var deltaPitch = _neededPitch - _pitch;
            var deltaYaw = _neededYaw - _yaw;
            // Takes the short way round: a yaw difference of 270 becomes -90 and -270 becomes 90.
            if (Math.Abs(deltaYaw) > 180)
            {
                deltaYaw = (Math.Abs(deltaYaw) - 360) * Math.Sign(deltaYaw);
            }
            // Fraction of the turn per step. With a 0.02 fixed step and time 1, each step covers
            // 0.02 of the difference.
            var deltaRotate = Time.fixedUnscaledDeltaTime * rotateTime / time;
            deltaPitch *= deltaRotate;
            deltaYaw *= deltaRotate;
            // Step count truncates: a fraction of 0.03 gives 33 steps, and the final snap in
            // LateUpdate covers the remainder.
            _rotateCount = (int)(1 / deltaRotate);
            _rotateDelta = new Vector2(deltaYaw, deltaPitch);
        }

        /// <summary>
        /// Coroutine form of the same turn, stepped once per frame using the deltaTime at the
        /// moment it starts. Pitch is taken as the negated X angle, and yaw wraps only when the
        /// difference exceeds +180.
        /// </summary>
        IEnumerator DoFocusOn(Vector3 position, float time)
        {
            float startPitch = _pitch;
            float startYaw = _yaw;
            Vector3 lookVec = position - _child.position;
            Vector3 yawPicth = Quaternion.LookRotation(lookVec.normalized, _child.up).eulerAngles;
            _neededPitch = -yawPicth.x;
            float rotateTime = 1;
            _neededYaw = yawPicth.y;
            var deltaPitch = (_neededPitch - _pitch) * (Time.deltaTime * rotateTime / time);
            var deltaYaw = _neededYaw - _yaw;
            if (deltaYaw > 180)
                deltaYaw = _neededYaw - _yaw - 360;
            deltaYaw *= (Time.deltaTime * rotateTime / time);
            int stepCount = (int)(1f / (Time.deltaTime * rotateTime / time));
            for (int i = 0; i < stepCount; i++) {
                _pitch += deltaPitch;
                _yaw += deltaYaw;
                yield return null; 
            }
            _pitch = _neededPitch;
            _yaw = _neededYaw;
        }

        /// <summary>
        /// Ignored while a ladder is already touched, so the list never gets a second entry through
        /// this method.
        /// </summary>
        public void EnterLadder(GameObject obj)
        {
            if (_touchLadder) return;
            _usedLadder.Add(obj);
            _touchLadder = true;
        }

        /// <summary>
        /// Removing an object that is not in the list changes nothing, and contact ends only once
        /// the list is empty.
        /// </summary>
        public void ExitLadder(GameObject obj)
        {
            if (!_touchLadder) return;
            _usedLadder.Remove(obj);
            if(_usedLadder.Count == 0)
                _touchLadder = false;
        }

        void OnApplicationFocus(bool hasFocus)
        {
            _hasFocus = hasFocus;
        }
    }
}
