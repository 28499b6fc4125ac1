/*
 * Drives a thrown hook that catches floating items and reels them back. PressStart steps a
 * three-state cycle: None to Drop records the press time and copies the held item's look, Drop to
 * Pull records the horizontal distance to the camera, and a press in Pull sets _pull so Update
 * moves the hook toward the camera. Press returns a 0 to 1 force for the current state, and Drop
 * launches using the last force computed. In flight, Update raycasts each step and reports hits
 * through the Listen callbacks; otherwise it attaches nearby pickables as children. Take returns
 * the caught ids and resets the cycle.
 */
using System;
using System.Collections.Generic;
using Adrvertise;
using Quests;
using Quests.Enums;
using Survival.Components;
using Survival.Components.Tags;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Windows;
using Things.Enums;
using UnityEngine;
using Zenject;
using DG.Tweening;

namespace Survival.Drawers
{
    public class HookDrawer : MonoBehaviour
    {
        [Inject] private ArmsDrawer _armsDrawer;
        [Inject] private AddSpecialItem _getSpecial;
        [Inject] private EventMessage _eventMessage;
        [Inject] private MovementController _movement;
        [Inject] private AnalyticsRaft _analyticsRaft;

        /// <summary>
        /// Forward multiplier for the next throw; Start and each landing reset it to 1.
        /// </summary>
        public float DropSpeed { get; set; }
        
        public enum HookState
        {
            None,
            Drop,
            Pull
        }
        
        [SerializeField] private LineRenderer _line;
        [SerializeField] private float _speed;
        [SerializeField] private float _hookBackSpeed = 3;
        [SerializeField] private float _gravity;
        [SerializeField] private LayerMask _mask;
        [SerializeField] private LayerMask _maskHit;

        [Header("-----Drop Object Mesh-----")]
        [SerializeField] private MeshFilter _mesh;
        [SerializeField] private MeshRenderer _meshRenderer;
        
        private readonly List<PickableComponent> _pickable = new List<PickableComponent>();
        /// <summary>
        /// Seconds of holding needed to reach full throw force.
        /// </summary>
        private float _actionTime = 0.1f;
        private Action<double> _onCollide;
        private Action _onMiss;

        private int _defaultMask;

        private float _pressTime;
        private float _force;

        /// <summary>
        /// Horizontal hook-to-camera distance when the Pull state began, used as the divisor for
        /// pull progress in Press.
        /// </summary>
        private float _hookStartPullDist;

        private Vector2 _vector2Temp1;
        private Vector2 _vector2Temp2;
        
        private Transform _camera;
        private Transform _hand;
        private Vector3 _velocity;
        private Vector3 _position;
        private Vector3 _previous;
        private RaycastHit _hit;
        private Boolean _flying;
        /// <summary>
        /// Target rotation while reeling: the landing pose's yaw and roll with pitch set to zero,
        /// so the hook levels out.
        /// </summary>
        private Quaternion _finalLook = Quaternion.identity;
        private HookState _state;

        private bool _pull;
        private string _objectName;


        private int _currentTutorialThatch = 1;

        private void Start()
        {
            DropSpeed = 1;
            _hand = FindObjectOfType<HandTag>().transform;
            _camera = Camera.main.transform;
            gameObject.SetActive(false);
            _state = HookState.None;
            _flying = false;
            _pull = false;
            _defaultMask = LayerMask.NameToLayer("Default");
        }

        private void Update()
        {
            _line.SetPosition(0, _hand.position);
            _line.SetPosition(1, transform.position);

            if (_flying)
            {
                
                _position += _velocity * Time.deltaTime;

                var direction = _position - _previous;
                var distance = direction.magnitude;
                direction /= distance;
                
                // Only colliders in _maskHit stop the hook, and the ray spans just this frame's
                // step, so fast throws cannot pass through them.
                if (distance > 0  && Physics.Raycast (_previous, direction, out _hit, distance, _maskHit))
                {
                    _flying = false;
                    DropSpeed = 1;
                    _position = _hit.point;
                    transform.position = _hit.point;
                    
                    if (_hit.collider.CompareTag("Water") || _hit.collider.CompareTag("Item"))
                    {
                        _finalLook = Quaternion.Euler(0, transform.eulerAngles.y, transform.eulerAngles.z);
                        // The collide callback receives the horizontal distance from the camera at
                        // landing.
                        _onCollide(HookDistanceAtCamInV2());
                    }
                    else
                    {
                        _onMiss();
                        _eventMessage.Fire("HookNotEnoughDistance", EventMessageType.Timer);
                    }
                        
                }
                _previous = transform.position;
                transform.position = _position;

                _velocity.y = _velocity.y - _gravity * Time.deltaTime;
                transform.rotation = Quaternion.LookRotation(direction);
            }
            else
            {
                // Whenever the hook is not in flight, including while it is reeled in, every _mask
                // collider within 1 unit is caught each frame.
                var hook = Physics.OverlapSphere(transform.position, 1f, _mask);

                foreach (var col in hook)
                {
                    var floating = col.GetComponent<FloatingItemComponent>();
                    
                    // While the player is on an island, nothing is caught.
                    if (_movement.IsOnIsland())
                    {
                        continue;
                    }

                    if (floating)
                        floating.IsFloating = false;

                    var pickable = col.GetComponent<PickableComponent>();
                    if (pickable)
                    {
                        pickable.Disable();
                        // Parenting makes the item travel with the hook, and the tween slides it
                        // to the hook's origin over 0.4 s.
                        col.transform.SetParent(transform);
                        col.transform.DOLocalMove(Vector3.zero, 0.4f);
                        _pickable.Add(pickable);
                        pickable.IsPickable = false;
                    }
                    else
                    {
                        Debug.LogError("не найде Pickup компонент на пойманном объекте " + col.name);
                    }
                }
            }


            if (_pull)
            {
                HookMoveToCam();
            }
        }

        private void HookMoveToCam()
        {
            if (transform.rotation != _finalLook)
                transform.rotation = Quaternion.Lerp(transform.rotation, _finalLook, 60 * Time.deltaTime);

            // Moves only in the horizontal plane at the hook's own height, at _speed /
            // _hookBackSpeed per second: 9 / 3 gives 3 units per second.
            transform.position = Vector3.MoveTowards(transform.position,
                new Vector3(_camera.position.x, transform.position.y, _camera.position.z),
                _speed / _hookBackSpeed * Time.deltaTime);
        }

        /// <summary>
        /// Distance from hook to camera ignoring height; used at landing and to measure pull
        /// progress.
        /// </summary>
        private float HookDistanceAtCamInV2()
        {
            _vector2Temp1.Set(transform.position.x, transform.position.z);
            _vector2Temp2.Set(_camera.position.x, _camera.position.z);
            return Mathf.Clamp(Vector2.Distance(_vector2Temp1, _vector2Temp2), 0, int.MaxValue);
        }

        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _hand.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive(true);
            _position = transform.position;
            _previous = _position;

            // Force scales both lift and forward motion: force 0.5 with DropSpeed 1 gives local
            // (0, 0.125, 0.5), then times _speed. _force is whatever the last Press set, so a
            // throw without a Press in the Drop state has no speed.
            var direction = transform.TransformDirection(new Vector3(0, 0.25f, DropSpeed) * _force);

            _velocity = _speed * direction;
            _flying = true;
        }


        public string[] Take()
        {
            gameObject.SetActive(false);
            
            // The tutorial events check only the first caught item; each thatch collected raises
            // the next numbered event.
            if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialThatch")
            {
                _analyticsRaft.OnTutorialEvent("raft.thatch.collect." + _currentTutorialThatch);
                _currentTutorialThatch++;
            }
                
            if (_pickable.Count > 0 && _pickable[0].Uid == "TutorialBox")
                _analyticsRaft.OnTutorialEvent("box.done");

            _line.SetPosition(0, Vector3.zero);
            _line.SetPosition(1, Vector3.zero);

            var result = new List<string>();

            var isSpecial = false;
            // Regular items are returned by id; special ones are passed to AddSpecialItem instead.
            // Every caught object is destroyed either way.
            for (var i = 0; i < _pickable.Count; i++)
            {
                if (_pickable[i].Special == false)
                    result.Add(_pickable[i].Uid);
                else
                {
                    _getSpecial.Fire(_pickable[i].Uid);
                    isSpecial = true;
                }

                _pickable[i]?.Destroy();
            }
                

            // The state returns to None, but _pull keeps its value until StopPress.
            _pickable.Clear();
            _state = HookState.None;
            return result.ToArray();
        }

        public void Listen(Action<double> onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }

        /// <summary>
        /// From Pull, a further press only switches reeling on; the state stays Pull until Take or
        /// HookDefaulState.
        /// </summary>
        public void PressStart()
        {
            if (_state == HookState.None)
            {
                SetDropObjectMesh();
                _state = HookState.Drop; 
                _pressTime = Time.time;
            }
            
            else if (_state == HookState.Drop)
            {
                _state = HookState.Pull;
                _hookStartPullDist = HookDistanceAtCamInV2();
            }
            else
                _pull = true;
        }

        private void SetDropObjectMesh()
        {
            var obj = _armsDrawer.Current;
            // Skips the copy when the held object has the same name as last time, so meshes are
            // copied only when the item changes.
            if(obj == null || _objectName == obj.name)
                return;
            
            var mesh = obj.GetComponentInChildren<MeshFilter>();
            _mesh.mesh = mesh.mesh;
            
            var meshRenderer = obj.GetComponentInChildren<MeshRenderer>();
            _meshRenderer.materials = meshRenderer.materials;
            _objectName = obj.name;
        }

        public float Press()
        {
            _force = 0;

            if (_state == HookState.Drop)
            {
                // Ramps from 0 to 1 over _actionTime: with 0.1 s, holding 0.05 s gives 0.5, and
                // anything past 0.1 s gives 1.
                _force = Mathf.Clamp((Time.time - _pressTime) / _actionTime, 0, 1);
            }
            else if (_state == HookState.Pull)
            {
                // Remaining distance over starting distance: 6 units left of 12 gives 0.5. A zero
                // starting distance yields 0 instead of a division.
                _force = _hookStartPullDist != 0 ? HookDistanceAtCamInV2() / _hookStartPullDist : 0;
            }

            return _force;
        }

        public void Release()
        {
        }

        public bool GetStatePress()
        {
            // Reports whether the hook is in flight, not whether a press is held.
            return _flying;
        }

        public void StopPress()
        {
            _pull = false;
        }

        public void HookDefaulState()
        {
            _state = HookState.None;
            StopPress();
        }
    }
}
