// Stand-in for UnityEngine.UI.Scrollbar (Unity UI): value and size in [0, 1], optionally stepped; a change fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's Scrollbar exposes onValueChanged and size, but this stub has neither, so no outside
    /// code can listen for its changes.
    /// </summary>
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _value;
        [SerializeField] private int _numberOfSteps;
        [SerializeField] private ScrollEvent _onValueChanged = new ScrollEvent();

        public float value
        {
            get
            {
                return _numberOfSteps > 1 ? Mathf.Round(_value * (_numberOfSteps - 1)) / (_numberOfSteps - 1) : _value;
            }
            set { Set(value, true); }
        }

        public virtual void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool sendCallback)
        {
            var old = value;
            _value = Mathf.Clamp01(input);
            if (sendCallback && old != value)
            {
                _onValueChanged.Invoke(value);
            }
        }
    }
}
