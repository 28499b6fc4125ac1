// Stand-in for UnityEngine.UI.Toggle (Unity UI): isOn; a change fires onValueChanged, a click flips it.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool _isOn;
        private Graphic _graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get { return _isOn; }
            set { Set(value, true); }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            isOn = !isOn;
        }

        /// <summary>
        /// This stub never consults a ToggleGroup, unlike Unity, where a group can switch other
        /// toggles off.
        /// </summary>
        private void Set(bool value, bool notify)
        {
            if (_isOn == value)
            {
                return;
            }
            _isOn = value;
            if (_graphic != null)
            {
                _graphic.CrossFadeAlpha(value ? 1f : 0f, 0f, true);
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }
    }
}
