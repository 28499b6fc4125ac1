/*
 * Drop container pickup: each Check casts through the Caster for a DropContainerComponent within
 * the configured distance and keeps the hit. Act fires OnPickupDropContainer with it. Unlike
 * Pickup and Station, Check casts on every call without throttling.
 */
using Survival.Helpers;
using Survival.Interfaces;
using Things.Enums;
using DropContainers;
using Installers;
using Things.Models;
using UnityEngine;
using System;

namespace Survival.Activities
{
    public class PickupContainer : IActivityNonThing
    {
        [Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            /// <summary>
            /// Cast length used by Check.
            /// </summary>
            public float Distance = 2f;
        }
        
        private DropContainerComponent _current;
        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OnPickupDropContainer _onPickupDropContainer;
        private bool _isCheck;

        public PickupContainer (Settings settings, Caster caster, OnPickupDropContainer onPickupDropContainer)
        {
            _settings = settings;
            _caster = caster;
            _onPickupDropContainer = onPickupDropContainer;
        }
        
        public ThingUse Type => ThingUse.NonThing;
        public string Icon => "function_icon_06";

        public int Priority => 598;

        public bool Check()
        {
            _current = _caster.Cast<DropContainerComponent>(_settings.Distance, _settings.RayCastLayer);
            _isCheck = _current != null;
            return _isCheck;
        }

        public void Act(Item item = null)
        {
            // If the last Check hit nothing, Act does nothing.
            if (_current != null)
            {
                _onPickupDropContainer.Fire(_current);
            }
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
