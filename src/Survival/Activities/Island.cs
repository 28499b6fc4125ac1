/*
 * Offers an island action while the player is away from islands. Check is skipped while the player
 * is on an island or a shark attack is active. Otherwise it casts along the "IslandBarier" layer
 * mask through the Caster and stores any Transform it hits. Act passes that barrier's parent
 * position to IslandsGenerator.StartIsland, so it relies on the Transform kept by the latest
 * Check. The cast length is recomputed only periodically, as noted below.
 */
using UnityEngine;
using Zenject;
using Survival.Helpers;
using Acme.Gui.Signals;
using Survival.Controllers;
using Survival.Islands;
using Survival.Interfaces;
using Things.Enums;
using Things.Models;

namespace Survival.Activities
{
    public class Island : IActivityNonThing
    {
        private readonly Caster _caster;
        private readonly IslandsGenerator _islandsGenerator;
        private readonly MovementController _movementController;
        private readonly LayerMask _mask = LayerMask.GetMask("IslandBarier");
        
        private bool _isCheck;
        private Transform _barier;
        /// <summary>
        /// Updated by the SharkAttacked signal subscribed in the constructor; while true, Check
        /// reports nothing.
        /// </summary>
        private bool _isSharkAttack;
        
        /// <summary>
        /// Stays 0 until the first recompute, so the first four eligible Checks cast with zero
        /// length.
        /// </summary>
        private float _distance;
        /// <summary>
        /// Counts eligible Checks. When it exceeds PASS_STEPS (4), on the fifth call, the distance
        /// is refreshed and the count restarts.
        /// </summary>
        private int _numStep;
        private int PASS_STEPS = 4;

        public Island(Caster caster, MovementController movementController, IslandsGenerator islandsGenerator, 
            SharkAttacked sharkAttacked)
        {
            _caster = caster;
            _islandsGenerator = islandsGenerator;
            _movementController = movementController;
            sharkAttacked.Listen(SharkAttacked);
        }
        
        public ThingUse Type => ThingUse.NonThing;
        public string Icon => "function_icon_09";

        public int Priority => 450;

        private void SharkAttacked(bool on)
        {
            _isSharkAttack = on;
        }
        
        public bool Check()
        {
            // This early return also skips the step counter, so the distance refresh pauses while
            // on an island or under attack.
            if (_movementController.IsOnIsland() || _isSharkAttack)
            {
                _isCheck = false;
                return _isCheck;
            }

            _numStep++;
            if (_numStep > PASS_STEPS)
            {
                // Reach grows with distance from the world origin: a player at (300, 0, 400) has
                // magnitude 500, giving 400 + 500 = 900.
                _distance = 400f + _movementController.GetPosition().magnitude;
                _numStep = 0;
            }
            
            _barier = _caster.Cast<Transform>(_distance, _mask);
            
            _isCheck = _barier != null;
            return _isCheck;
        }

        public void Act(Item item = null)
        {
            // Uses the barrier's parent position, not the barrier's own.
            _islandsGenerator.StartIsland(_barier.parent.position);
        }

        public bool IsUse() => false;

        public void Disable()
        {
        }

        public void Step()
        {
        }
    }
}
