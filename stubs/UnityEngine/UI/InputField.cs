// Stand-in for UnityEngine.UI.InputField (Unity UI): text limited to characterLimit, shown in its text component;
// a change fires onValueChanged, leaving the field fires onEndEdit.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string _text = string.Empty;
        [SerializeField] private int _characterLimit;
        private Text _textComponent;
        private Graphic _placeholder;
        [SerializeField] private OnChangeEvent _onValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent _onEndEdit = new SubmitEvent();
        private bool _focused;

        public string text
        {
            get { return _text; }
            set { SetText(value, true); }
        }

        public int characterLimit
        {
            get { return _characterLimit; }
            set
            {
                _characterLimit = Math.Max(0, value);
                SetText(_text, true);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return _onValueChanged; }
            set { _onValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return _onEndEdit; }
            set { _onEndEdit = value; }
        }

        /// <summary>
        /// This stub only sets a flag, and onEndEdit is never invoked, unlike Unity, which starts
        /// editing here and fires onEndEdit when editing ends.
        /// </summary>
        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable())
            {
                _focused = true;
            }
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (_characterLimit > 0 && value.Length > _characterLimit)
            {
                value = value.Substring(0, _characterLimit);
            }
            if (_text == value)
            {
                return;
            }
            _text = value;
            if (_textComponent != null)
            {
                _textComponent.text = value;
            }
            if (_placeholder != null)
            {
                _placeholder.enabled = value.Length == 0;
            }
            if (sendCallback)
            {
                _onValueChanged.Invoke(value);
            }
        }
    }
}
