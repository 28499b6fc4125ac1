/*
 * Fades a Light's intensity whenever the "Day" state changes, at 0.05 per second. On Day it ramps
 * down from _maxLight to 0; in any other state it ramps up from 0 toward _maxLight.
 */
using UnityEngine;

namespace Other
{
    public class MoonLight : NightLight
    {
        [Range(.05f, 1), SerializeField]
        private float _maxLight;
        private Light _light;
        private Enums.DayState _stateUp;
        /// <summary>
        /// A value of -1 marks that no fade is running, and Update does nothing then.
        /// </summary>
        private float _lightIntensity = -1;


        protected override void IsDayOnUpdate(Enums.DayState state)
        {
            // Unlike the base class, keeps the object active in every state so that Update can run
            // the fade.
            gameObject.SetActive(true);
            if (_light == null)
            {
                _light = GetComponent<Light>();
            }

            if (_light == null)
            {
                return;
            }

            _stateUp = state;
            _lightIntensity = state == Enums.DayState.Day ? _maxLight : 0;
        }


        private void Update()
        {
            if (_lightIntensity == -1 || _light == null)
            {
                return;
            }

            _light.intensity = _lightIntensity;

            // At 0.05 per second, a _maxLight of 0.5 takes 10 seconds to fade either way.
            if (_stateUp == Enums.DayState.Day)
            {
                _lightIntensity -= .05f * Time.deltaTime;
                if (_lightIntensity <= 0)
                {
                    _lightIntensity = -1;
                    // Forces exactly 0, since the last value assigned was still above it.
                    _light.intensity = 0;
                }
            }
            else
            {
                _lightIntensity += .05f * Time.deltaTime;
                if (_lightIntensity >= _maxLight)
                {
                    _lightIntensity = -1;
                }
            }
        }
    }
}
