/*
 * Opens station UIs. Unless sandbox mode is on, Check casts for a UIStationComponent every second
 * call and returns the previous result in between. Act fires OpenStation with the last hit.
 */
using Survival.Components;
using Survival.Helpers;
using Survival.Interfaces;
using Survival.Signals;
using Things.Enums;
using Things.Models;
using UnityEngine;
using System;
using Save;

namespace Survival.Activities
{
    public class Station : IActivityNonThing
    {
        [Serializable]
        public class Settings
        {
            public LayerMask RayCastLayer;
            public float Distance = 2f;
        }
        
        private UIStationComponent _current;
        private readonly Settings _settings;
        private readonly Caster _caster;
        private readonly OpenStation _open;
        private bool _isCheck;
        
        private int _pauseForActual;
        private bool _previousActual;

        public Station(Settings settings, Caster caster, OpenStation open)
        {
            _settings = settings;
            _caster = caster;
            _open = open;
        }
        
        public ThingUse Type => ThingUse.NonThing;
        public string Icon => "function_icon_06";

        public int Priority => 500;
        
        public bool Check()
        {
            // In sandbox mode no cast runs and the throttle counter does not advance.
            if (SaveGameManager.SandboxEnabled)
            {
                return false;
            }
            
            _pauseForActual++;
            // The first call of each pair returns the cached result and the second casts; the
            // first Check ever returns false.
            if (_pauseForActual < 2)
            {
                return _previousActual;
            }
            
            _pauseForActual = 0;
            
            _current = _caster.Cast<UIStationComponent>(_settings.Distance, _settings.RayCastLayer);
            _isCheck = _current != null;
            _previousActual = _isCheck;
            return _isCheck;
        }

        public void Act(Item item = null)
        {
            // No station under the last cast means Act does nothing.
            if (_current != null)
            {
                _open.Fire(_current);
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
