/*
 * Creates a marker for an enemy and keeps it scaled and raised according to its distance from the
 * player. Initialize finds the raycaster and the Mortal on this object, builds the marker with a
 * callback that asks the raycaster to attack that Mortal, and fires the listen signal with it.
 * LateUpdate rescales the marker each frame until DestroyMarker fires the unlisten signal and
 * clears the reference.
 */
using Markers.Models;
using Markers.Signals;
using Survival.Ai.Components.Behaviour;
using Survival.Widgets.UI.Controll;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Survival.Ai.Components
{
    public class EnemyMarker : MonoBehaviour
    {
        [SerializeField] protected DamageSystem.DamageView.MarkerSettings _markerSettings;

        [Inject] protected ListenMarker _listenMarker;
        [Inject] protected UnlistenMarker _unlistenMarker;
        [Inject] protected Movement _player;
        private Marker _marker;
        protected UIGameWorldRaycast _caster;
        private Mortal _mortal;
        [SerializeField] private bool _pulse;

        public void Initialize(string uid, string icon)
        {
            _caster = Object.FindObjectOfType<UIGameWorldRaycast>();
            _mortal = GetComponent<Mortal>();
            // Appending the instance ID keeps marker ids distinct for enemies that share a uid.
            _marker = new Marker(uid + gameObject.GetInstanceID(), icon, transform.position, 15, 
                new Color32(212,24,24,255),
                new Color32(212, 24, 24, 255), _pulse, true, false,
                () => { _caster.AttackEnemy(_mortal); }, false) {NewRomb = "Romb"};
            _listenMarker.Fire(_marker);
        }

        public void DestroyMarker()
        {
            // After the first call the reference is null, so a later call does nothing.
            if (_marker != null)
            {
                _unlistenMarker.Fire(_marker);
                _marker = null;
            }
        }

        private void LateUpdate()
        {
            ScaleMarker(_marker, Vector3.up);
        }

        protected void ScaleMarker(Marker marker, Vector3 up)
        {
            if (marker == null)
            {
                return;
            }

            float scale;
            float y;
            var distance = Vector3.Distance(_player.Position, transform.position);
            // Beyond the distance limits, scale and height stay at their end values, so the middle
            // branch never divides by zero.
            if (distance <= _markerSettings.minDistance)
            {
                scale = _markerSettings.maxScale;
                y = _markerSettings.minDelta;
            }
            else if (distance >= _markerSettings.maxDistance)
            {
                scale = _markerSettings.minScale;
                y = _markerSettings.maxDelta;
            }
            else
            {
                float square = (_markerSettings.minDistance - _markerSettings.maxDistance);

                // Scale is linear between maxScale at minDistance and minScale at maxDistance.
                // With distances 5 to 25 and scales 1 to 0.5, a distance of 15 gives (7.5 − 22.5)
                // / −20 = 0.75.
                scale = (-(_markerSettings.minScale - _markerSettings.maxScale) * distance - (_markerSettings.maxDistance * _markerSettings.maxScale - _markerSettings.minDistance * _markerSettings.minScale))
                    / square;

                // The height offset follows the same kind of line, from minDelta at minDistance to
                // maxDelta at maxDistance.
                y = (-(_markerSettings.maxDelta - _markerSettings.minDelta) * distance - (_markerSettings.maxDistance * _markerSettings.minDelta - _markerSettings.minDistance * _markerSettings.maxDelta))
                    / square;
            }

            marker.Scale = scale;
            marker.Position = _markerSettings.view.position + up * y;
        }
    }
}
