/*
 * Converts drag movement on a touch area into per-frame axis values for the callbacks set by
 * Listen. While a drag is held, LateUpdate sends the event's delta times 0.1 times the
 * sensitivity; otherwise it sends zeros, so listeners get a value every frame. Another control can
 * hand over its pointer event through OnActivityPresed.
 */
using System;
using Acme.Interfaces;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Survival.Widgets.UI.Controll {
    public class UITouchpad : MonoBehaviour, IJoypad, IDragHandler, IEndDragHandler
    {
        private Action<float> _axisX;
        private Action<float> _axisY;

        private float _sens = 0.3f;
        PointerEventData _eventData;

        public Action OnTouch;

        public void Listen(Action<float> X, Action<float> Y) {
            _axisX = X;
            _axisY = Y;
        }

        public void Unlisten() {
            _axisX = null;
            _axisY = null;
        }

        public void OnActivityPresed(PointerEventData eventData, float sens) {
            if (OnTouch != null) OnTouch();
            // A null event sets sensitivity to 1 and clears the held event.
            _sens = eventData == null ? 1f : sens;
            _eventData = eventData;
        }

        public void SetSence(float sence) {
            _sens = sence;
        }

        private void LateUpdate() {
            // Example: a delta of (20, -10) with sensitivity 0.3 sends (0.6, -0.3).
            if (_eventData != null) Notify(_eventData.delta.x*0.1f, _eventData.delta.y*0.1f);
            else Notify(0, 0f);
        }

        private void Notify(float x, float y) {
            if (_axisX != null) _axisX(x * _sens);
            if (_axisY != null) _axisY(y * _sens);
        }

        public void StopMove() {
            _eventData = null;
            Notify(0f, 0f);
        }

        public void OnDrag(PointerEventData eventData) {
            _eventData = eventData;
        }

        public void OnEndDrag(PointerEventData eventData) {
            _eventData = null;
        }

        private void OnApplicationFocus(bool hasFocus) {
            // Losing focus clears the held event so no stale delta keeps being sent.
            if (!hasFocus) StopMove();
        }
    }
}
