// Stand-in for UnityEngine.UI.Scrollbar (Unity UI): value and size in [0, 1], optionally stepped; a change fires onValueChanged.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float _value;
        [SerializeField] private float _size = 0.2f;
        [SerializeField] private int _numberOfSteps;
        [SerializeField] private ScrollEvent _onValueChanged = new ScrollEvent();

        public ScrollEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public float value
        {
            get
            {
                return _numberOfSteps > 1 ? Mathf.Round(_value * (_numberOfSteps - 1)) / (_numberOfSteps - 1) : _value;
            }
            set { Set(value, true); }
        }

        public float size
        {
            get { return _size; }
            set { _size = Mathf.Clamp01(value); }
        }

        public int numberOfSteps
        {
            get { return _numberOfSteps; }
            set { _numberOfSteps = value; }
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
