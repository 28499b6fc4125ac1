/*
 * Picks up items the player looks at, or items chosen through the DoPickup signal. Check
 * sphere-casts for a PickableComponent only once every 20 calls and returns the cached result in
 * between. The hit is stored in _current for Act. Act sends ordinary pickables to
 * PickablesManager.Take and special ones through AddSpecialItem. It then fires GetPickable with
 * the object's instance id and calls the component's Destroy. A signal pickup farther than 2 units
 * first moves the player there through AutoMove and acts in the arrival callback.
 */
using System;
using Survival.Components;
using Survival.Controllers;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views;
using Things.Enums;
using Things.Models;
using UnityEngine;

namespace Survival.Activities
{
    public class Pickup : IActivityNonThing
    {
        [Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            /// <summary>
            /// Length of the sphere cast in Check.
            /// </summary>
            public float Distance = 2f;
        }
        
        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly PickablesManager _pickables;
        private readonly AddSpecialItem _addSpecialItem;
        private readonly GetPickable _getPickable;
        private readonly DoPickup _doPickup;
        private readonly Movement _movement;
        private readonly AutoMove _autoMove;
        
        /// <summary>
        /// Target of the next Act, set either by Check's sphere cast or directly by the signal
        /// path.
        /// </summary>
        private PickableComponent _current;
        /// <summary>
        /// Held while AutoMove runs so the arrival callback knows which object to take.
        /// </summary>
        private PickableComponent _autoPickup;
        private bool _isCheck;
        
        /// <summary>
        /// Counts Check calls between casts; _previousActual holds the result returned in between.
        /// </summary>
        private int _pauseForActual;
        private bool _previousActual;

        public Pickup(Settings settings, Caster caster, PickablesManager pickables, 
            AddSpecialItem addSpecialItem, GetPickable getPickable, DoPickup doPickup,
            Movement movement, AutoMove autoMove)
        {
            _settings = settings;
            _caster = caster;
            _pickables = pickables;
            _addSpecialItem = addSpecialItem;
            _getPickable = getPickable;
            _doPickup = doPickup;
            _movement = movement;
            _autoMove = autoMove;
            _doPickup.Listen(ActPickup);
        }
        
        public ThingUse Type => ThingUse.NonThing;
        public string Icon => "function_icon_06";

        public int Priority => 1000;

        private void AutoPickup()
        {
            Act(_autoPickup);
        }

        private void ActPickup(PickableComponent component)
        {
            // Squared distance, compared with 4, i.e. 2 units; at 3 units away, 9 > 4 triggers
            // auto-move.
            float sqrDist = (component.gameObject.transform.position - _movement.transform.position).sqrMagnitude;
            
            if (sqrDist > 4f)
            {
                _autoPickup = component;
                // AutoPickup runs as the completion callback and acts on the stored _autoPickup.
                _autoMove.Fire(component.gameObject.transform, 2f, 0.2f, AutoPickup);
            }
            else
            {
                Act(component);
            }
        }

        private void Act(PickableComponent component)
        {
            _current = component;
            Act();
        }

        public bool Check()
        {
            _pauseForActual++;
            // Calls 1 to 19 return the cached result and the 20th casts again; the counter starts
            // at 0, so the first 19 calls return false.
            if (_pauseForActual < 20)
            {
                return _previousActual;
            }
            
            _pauseForActual = 0;
            _current = _caster.SphereCast<PickableComponent>(_settings.Distance, _settings.RayCastLayer);
            _isCheck = _current != null;
            _previousActual = _isCheck;
            return _isCheck;
        }
    
        public void Step()
        {
        }

        public void Act(Item item = null)
        {
            // The UnityEngine.Object bool conversion treats destroyed components as absent as well
            // as null ones.
            if (!_current)
            {
                return;
            }

            if (!_current.Special)
            {
                _pickables.Take(_current.Uid, true);
            }
            else
            {
                _addSpecialItem.Fire(_current.Uid);
            }

            // Fired before Destroy so the object's instance id is still read from a live
            // component.
            _getPickable.Fire(_current.gameObject.GetInstanceID());
            _current.Destroy();
        }

        public bool IsUse() => false;

        public void Disable()
        {
        }
    }
}
