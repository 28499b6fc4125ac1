/*
 * Reports on a timer whether the player is inside a ring around this enemy and, while it is, a
 * target point near the player, through a locator controller. Locate runs at once on enable and
 * then every _timeInterval seconds. Pause stops or restarts that timer by reusing the enable and
 * disable handlers.
 */
using Survival.Ai.Components.Interfaces;
using UnityEngine;

namespace Survival.Ai.Components.Behaviour
{
    public class PlayerLocator : MonoBehaviour, ILocator
    {
        [SerializeField] private float _timeInterval = 0.5f;
        [SerializeField] private float _stopRadius = 0.5f;
        [SerializeField] private float _startRadius = 10f;
        private float _sqrStartRadius;
        private float _sqrStopRadius;
        private ILocatorController _locatorController;
        private Transform _player;

        public bool Pause
        {
            set
            {
                if (value)
                {
                    OnDisable();
                    return;
                }

                OnEnable();
            }
        }

        public void InitializeLocator(ILocatorController locatorController, float radius)
        {
            _locatorController = locatorController;
            _startRadius = radius;
            // Until this runs, _sqrStartRadius is 0, so Locate never finds the player in the zone.
            _sqrStartRadius = _startRadius * _startRadius;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrStopRadius = _stopRadius * _stopRadius;
        }

        private void OnEnable()
        {
            InvokeRepeating("Locate", 0, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void Locate()
        {
            if (_player == null)
            {
                return;
            }

            Vector3 player_pos = _player.position;
            Vector3 distance = player_pos - transform.position;
            float sqr_mag = distance.sqrMagnitude;

            // The player is in the zone when farther than the stop radius and nearer than the
            // start radius. With radii of 10 and 0.5, a player 5 away gives 0.25 < 25 < 100.
            bool inZone = _sqrStartRadius > sqr_mag && _sqrStopRadius < sqr_mag;

            if (inZone)
            {
                Vector3 point = player_pos - distance / sqr_mag * _sqrStopRadius;
                _locatorController.LocateTarget = point;
            }

            // The flag is sent on every tick, so leaving the ring clears it on the next call while
            // the last target is left as it was.
            _locatorController.Locate = inZone;
        }
    }
}
