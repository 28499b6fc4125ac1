// Stand-in for UnityEngine.UI.Slider (Unity UI): value clamped to [minValue, maxValue] (rounded when wholeNumbers); a change fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Slider also has public minValue, wholeNumbers and SetValueWithoutNotify, while here
    /// only maxValue and value can be set from outside.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _minValue;
        [SerializeField] private float _maxValue = 1f;
        [SerializeField] private bool _wholeNumbers;
        [SerializeField] private float _value;
        [SerializeField] private SliderEvent _onValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public float maxValue
        {
            get { return _maxValue; }
            set
            {
                _maxValue = value;
                Set(_value, true);
            }
        }

        public virtual float value
        {
            get { return _wholeNumbers ? Mathf.Round(_value) : _value; }
            set { Set(value, true); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            var newValue = Mathf.Clamp(input, _minValue, _maxValue);
            if (_wholeNumbers)
            {
                newValue = Mathf.Round(newValue);
            }
            if (_value == newValue)
            {
                return;
            }
            _value = newValue;
            if (sendCallback)
            {
                _onValueChanged.Invoke(newValue);
            }
        }
    }
}
