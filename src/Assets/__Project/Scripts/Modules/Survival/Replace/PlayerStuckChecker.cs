/*
 * Frees the player when replace mode ends with the chosen building on top of them. On Choose it
 * remembers the building's collider. On Reset it casts a ray down through that collider, and if
 * the player is hit it disables the collider and marks the player stuck. While stuck, stepping is
 * unpaused, and Step turns the collider back on once the player rises to the first-floor height.
 */
using Construct.Model;
using Construct.Replace.Signals;
using Save;
using Spreadsheets.Stepables;
using Survival.Views;
using UnityEngine;
using Zenject;

namespace Construct.Replace
{
    public class PlayerStuckChecker : IInitializable, ILateDisposable, IStepable
    {
        private readonly ReplaceSignals _replaceSignals;
        private readonly Movement _player;
        private Collider _collider;
        private bool _isPlayerStuck;
        private readonly string _playerTag = "Player";
        private readonly float _firstFloor = 0.7f;

        public PlayerStuckChecker(ReplaceSignals replaceSignals, Movement player)
        {
            _replaceSignals = replaceSignals;
            _player = player;
        }

        public void Initialize()
        {
            _replaceSignals.ChooseReplace.Listen(OnChoose);
            _replaceSignals.ResetReplace.Listen(OnReset);
        }

        public void LateDispose()
        {
            _replaceSignals.ChooseReplace.Unlisten(OnChoose);
            _replaceSignals.ResetReplace.Unlisten(OnReset);
        }

        private void OnChoose(ConstructionInstance instance)
        {
            if (instance == null)
            {
                return;
            }
            
            _collider = instance.GetComponent<Collider>();
        }
        private void OnReset()
        {
            if (_collider == null)
            {
                return;
            }
            
            // The ray starts 2 units above the collider's centre and runs 5 units down, so it
            // reaches 3 units below the centre.
            Ray ray = new Ray(_collider.bounds.center + Vector3.up * 2.0f, Vector3.down);

            foreach (var hit in Physics.RaycastAll(ray, 5f))
            {
                if (hit.transform.CompareTag(_playerTag))
                {
                    _isPlayerStuck = true;
                    // Turning the collider off lets the player move out of the building's volume.
                    // Step turns it back on later.
                    _collider.enabled = false;
                }
            }
        }

        /// <summary>
        /// Step runs only while the player is stuck. Otherwise the stepper is paused.
        /// </summary>
        public bool IsPaused => !_isPlayerStuck;

        public void Step()
        {
            // For example, a player at y = 0.5 is still below 0.7, so the collider stays off and
            // the stuck flag stays set.
            if (_firstFloor > _player.transform.position.y)
            {
                return;
            }

            if (_collider == null)
            {
                return;
            }

            _collider.enabled = true;
            _isPlayerStuck = false;
        }
    }
}
