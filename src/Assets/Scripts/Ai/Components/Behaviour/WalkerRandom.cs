/*
 * Wanders by giving a navigator controller a random point around the current position on the
 * "Island" layer, at a fixed interval while enabled. Awake seeds a private random generator from
 * real time.
 */
using Survival.Ai.Components.Interfaces;
using UnityEngine;
using Survival.Helpers;
using System;

namespace Survival.Ai.Components.Behaviour
{
    public class WalkerRandom : MonoBehaviour
    {
        [SerializeField] private float _timeInterval = 10;
        [SerializeField] private float _maxDistance = 10;
        [SerializeField] private float _minDistance = 2;
        private System.Random _random;
        private INavigatorController _controller;

        public void Initialize(INavigatorController controller, float maxDistance, float interval)
        {
            _controller = controller;
            _timeInterval = interval;
            _maxDistance = maxDistance;
        }
        
        
        private void Awake()
        {
            _random = new System.Random(Mathf.RoundToInt(Time.realtimeSinceStartup * 16384));
        }

        private void OnEnable()
        {
            // The first call waits a random whole number of seconds below the interval, for
            // example 0 to 9 for an interval of 10, so enemies enabled together do not pick points
            // in step. An interval under 1 gives no delay.
            float delta = _random.Next((int)_timeInterval);
            InvokeRepeating("NextPoint", delta, _timeInterval);
        }


        private void OnDisable()
        {
            CancelInvoke();
        }

        private void NextPoint()
        {
            _controller.Point = PointOnLayer.RandomInCircle("Island", transform.position, _maxDistance, _minDistance, 10, 100);
        }
    }
}
