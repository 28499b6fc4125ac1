/*
 * Movement check that forbids moving while the player is swimming and this object is below height
 * zero. It listens to the swimming signal to track the player's state and unlistens in its
 * finalizer.
 */
using Survival.Ai.Components.Interfaces;
using Survival.Ai.Enemy.Models;
using UnityEngine;

namespace Survival.Ai.Components.Checkers
{
    public class WaterAvoidance : ICheck
    {
        private readonly Signals.Swimming _swimming;
        private readonly GameObject _gameObject;
        private bool _playerSwiming = false;
        public WaterAvoidance(GameObject gameObject, Signals.Swimming swimming)
        {
            _gameObject = gameObject;
            _swimming = swimming;
            _swimming.Listen(SetPlayerSwiming);
        }

        private void SetPlayerSwiming(bool swiming)
        {
            _playerSwiming = swiming;
        }

        public bool Check()
        {
            if (_gameObject == null)
            {
                Debug.LogErrorFormat("[{0}] _gameObject == null !", GetType());
                // A missing object is logged and treated as free to move.
                return true;
            }

            // The check returns false only when both conditions hold.
            return !(_playerSwiming && _gameObject.transform.position.y < 0);
        }

        ~WaterAvoidance()
        {
            if (_swimming.HasHandler)
            {
                _swimming.Unlisten(SetPlayerSwiming);
            }
        }
    }
}
