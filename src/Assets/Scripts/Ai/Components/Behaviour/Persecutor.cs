/*
 * Periodically steers an enemy toward the player by handing a target point to a navigator
 * controller. While the component is enabled, Run fires on a repeating timer, first after the
 * reaction delay and then every _timeInterval seconds; the player is looked up by object name in
 * Start.
 */
using Survival.Ai.Components.Interfaces;
using UnityEngine;

namespace Survival.Ai.Components.Behaviour
{
    public class Persecutor : MonoBehaviour
    {
        [SerializeField] private float _timeInterval = 0.5f;
        [SerializeField] private float _stopDistance = 0.5f;

        private float _sqrStopDistance;
        private INavigatorController _controller;
        private float _reaction;
        private Transform _player;

        public void Initialize(INavigatorController controller, float reaction)
        {
            _controller = controller;
            _reaction = reaction;
        }

        private void Start()
        {
            _player = GameObject.Find("Player").GetComponent<Transform>();
            _sqrStopDistance = _stopDistance * _stopDistance;
        }

        private void OnEnable()
        {
            // The first delay is whatever _reaction holds at the moment of enabling.
            InvokeRepeating("Run", _reaction, _timeInterval);
        }

        private void OnDisable()
        {
            CancelInvoke();
        }

        private void Run()
        {
            if (_player != null)
            {
                Vector3 player_pos = _player.position;
                Vector3 distance = player_pos - transform.position;
                float sqr_mag = distance.sqrMagnitude;
                if (_sqrStopDistance < sqr_mag)
                {
                    // The offset is the distance divided by its squared length and scaled by
                    // _sqrStopDistance. With the player 4 away and a stop of 0.5, the point lies
                    // 0.0625 short of the player.
                    Vector3 point = player_pos - distance/sqr_mag*_sqrStopDistance;
                    _controller.Point = point;
                }
            }
        }
    }
}
