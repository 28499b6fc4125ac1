/*
 * Turns touches on a circular pad into two axis values in the range -1 to 1 and pushes them to the
 * callbacks registered through Listen. Pointer down recentres the knob and starts dragging. OnDrag
 * converts the pointer into the pad's local space, clamps it to the radius and stores the
 * normalised offset. Update resends that offset every frame while dragging, so a held direction
 * keeps acting. Pointer up or StopMove recentres the knob, clears the offset and sends a final
 * zero.
 */
using System;
using Acme.Helpers;
using Acme.Interfaces;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Acme.Joys
{
    public class UIStick : MonoBehaviour, IJoypad, IDragHandler, IPointerDownHandler, IPointerUpHandler {
        [SerializeField]
        private CanvasGroup _touchObject;
        [SerializeField]
        private float _radius = 80;
        RectTransform _touchTransform;
        [SerializeField]
        private Transform _stick;
        [SerializeField]
        private GameObject _tutorElements;

        private Action<float> _axisX;
        private Action<float> _axisY;

        public event Action OnTouch;

        private Vector3 _min, _max, _offset;
        PointerEventData _eventData;

        Vector2 _touchPosition;
        private bool _drag = false;
        private Vector2 _move;

        private void Awake() {
            _touchTransform = (RectTransform) _touchObject.transform;
            _min.Set(-_radius, -_radius, 0);
            _max.Set(_radius, _radius, 0);
            _stick.localPosition = Vector3.zero;
        }

        /// <summary>
        /// Replaces any earlier callbacks, so only one listener per axis is served.
        /// </summary>
        public void Listen(Action<float> X, Action<float> Y) {
            _axisX = X;
            _axisY = Y;
        }

        public void Unlisten() {
            _axisX = null;
            _axisY = null;
        }       

        private void Update() {
            if (_drag) Notify(_move.x, _move.y);
        }

        void Notify(float x, float y) {
            if (_axisX != null) _axisX(x);
            if (_axisY != null) _axisY(y);
        }

        public void OnPointerDown(PointerEventData eventData) {
            // The tutorial elements are hidden and the pad dimmed only when something is
            // subscribed to OnTouch.
            if (OnTouch != null) {
                OnTouch();
                _tutorElements.Deactivate();
                _touchObject.alpha = 0.5f;
            }
            
            _stick.localPosition = Vector3.zero;
            _drag = true;
        }

        public void OnDrag(PointerEventData eventData) {
            var newPos = _touchTransform.InverseTransformPoint(eventData.position);
            
            // Example with radius 80: a local point (40, 0) gives move (0.5, 0). The point (120,
            // 160) has magnitude 200, so the knob is clamped to (48, 64) and move becomes (0.6,
            // 0.8).
            if (newPos.magnitude < _radius) {
                _stick.localPosition = newPos;
                _move = newPos / _radius;
            }
            else {
                var offset = newPos / newPos.magnitude * _radius;
                _stick.localPosition = offset;
                _move = offset / _radius;
            }
        }

        public void OnPointerUp(PointerEventData eventData) {
            StopMove();
        }

        public void StopMove() {
            _drag = false;
            _move = Vector2.zero;
            if (_stick != null)  _stick.localPosition = Vector3.zero;
            Notify(0f, 0f);
        }
        
    }
}
