/*
 * Flies a fishing float as a ballistic projectile and draws the line to it from the rod. Drop
 * places the float at the rod, aims it along the camera and starts flight. Each Update moves it by
 * its velocity and raycasts the step. On the first hit outside layer 29 it stops at the hit point
 * and calls the onCollide or onMiss callback from Listen.
 */
using System;
using Survival.Components.Tags;
using UnityEngine;

namespace Survival.Drawers
{
    public class FishingDrawer : MonoBehaviour
    {
        [SerializeField] private LineRenderer _line;

        [SerializeField] private float _speed;
        [SerializeField] private float _gravity;

        private Transform _camera;
        private Transform _startPosition;
        private Vector3 _velocity;
        private Vector3 _position;
        private Vector3 _previous;
        private RaycastHit _hit;
        private Boolean _flying;
        private Action _onCollide;
        private Action _onMiss;

        private int _peckCount = 0;


        private void Start()
        {
            _startPosition = FindObjectOfType<FishingRodTag>().transform;
            _camera = Camera.main.transform;
            // Starts hidden; Drop activates it, so Update runs only from the first cast on.
            gameObject.SetActive (false);
        }

        private void Update()
        {
            // The line is redrawn every frame, even after landing, so it follows the rod.
            _line.SetPosition (0, _startPosition.position);
            _line.SetPosition (1, transform.position);
            
            if (_flying == true)
            {
                _position += _velocity * Time.deltaTime;

                var direction = _position - _previous;
                var distance = direction.magnitude;
                direction /= distance;
                // The ray spans exactly this frame's movement, so a fast float cannot skip past a
                // collider between frames.
                if (distance > 0 && Physics.Raycast (_previous, direction, out _hit, distance) && _hit.collider.gameObject.layer != 29)
                {
                    _flying = false;
                    _position = _hit.point;
                    transform.position = _hit.point;
                    // Water hits call onCollide and all other hits call onMiss, with no null
                    // checks, so Listen must be called before a cast lands.
                    if (_hit.collider.CompareTag("Water"))
                        _onCollide();
                    else
                        _onMiss();
                }
                _previous = transform.position;
                transform.position = _position;
                
                _velocity.y = _velocity.y - _gravity * Time.deltaTime;
                transform.rotation = Quaternion.LookRotation (direction);
            }
        }

        public void Drop()
        {
            _line.positionCount = 2;
            transform.position = _startPosition.transform.position;
            transform.rotation = _camera.transform.rotation;
            gameObject.SetActive (true);
            _position = transform.position;
            _previous = _position;
            // Launch speed is half of _speed along the camera's forward: _speed 10 gives 5 units
            // per second.
            _velocity = _speed * transform.TransformDirection (new Vector3 (0.0f, 0.0f, 0.5f));
            _flying = true;
        }

        public void Disable()
        {
            gameObject.SetActive (false);
            // Collapsing both points hides the line.
            _line.SetPosition (0, Vector3.zero);
            _line.SetPosition (1, Vector3.zero);
        }

        public void Listen(Action onCollide, Action onMiss)
        {
            _onCollide = onCollide;
            _onMiss = onMiss;
        }

        public void Unlisten()
        {
            _onCollide = null;
            _onMiss = null;
        }
    }
}
