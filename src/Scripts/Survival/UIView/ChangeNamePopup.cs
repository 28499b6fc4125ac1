/*
 * Nickname editing popup. Listen wires the buttons and input-field events, fills the field with
 * the current nick and records that nick twice. While the player types, CheckName keeps new text
 * only if it matches both patterns, and otherwise puts back the last accepted text. When editing
 * ends on an empty field, the nick given to Listen is restored. Accept passes the field text as it
 * is at click time.
 */
using System;
using System.Text.RegularExpressions;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class ChangeNamePopup : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _accept;
        [SerializeField] private UISimpleButton _cancel;
        [SerializeField] private InputField _inputField;
        
        /// <summary>
        /// Last text that passed validation, used to revert a rejected edit.
        /// </summary>
        private string _prevNick;
        /// <summary>
        /// The nick given to Listen, restored when editing ends with an empty field.
        /// </summary>
        private string _mainPrevNick;
        
        
        private string _alphaNumeric = @"^[\w][\s\w-+]*$";
        /// <summary>
        /// The first character must not be a digit, so "7bob" is rejected even though \w lets it
        /// pass the other pattern.
        /// </summary>
        private string _notNumber = @"^[\D]";

        public ChangeNamePopup()
        {
        }

        public override void Unlisten()
        {
            _close.Unlisten();
            _accept.Unlisten();
            _cancel.Unlisten();
            _inputField.onValueChanged.RemoveAllListeners();
        }

        public void Listen(Action onClose, Action<string> onAccept, Action onCancel, string nick)
        {
            _close.Listen(onClose);
            _accept.Listen(() => onAccept(_inputField.text));
            _cancel.Listen(onCancel);
            transform.SetAsLastSibling();
            _inputField.onValueChanged.AddListener(CheckName);
            _inputField.onEndEdit.AddListener(CheckNameEndEdit);
            _inputField.characterLimit = 21;
            // Assigning text raises onValueChanged, so CheckName already runs on this nick through
            // the listener added just above.
            _inputField.text = nick;
            _prevNick = nick;
            _mainPrevNick = nick;
        }

        private void CheckName(string nick)
        {
            // Empty text is allowed while typing and clears the accepted text, so an invalid edit
            // made after clearing reverts to empty.
            if (string.IsNullOrEmpty(nick))
            {
                _prevNick = string.Empty;
                return;
            }

            if (Regex.IsMatch(nick, _alphaNumeric) && Regex.IsMatch(nick, _notNumber))
            {
                _prevNick = nick;
            }
            else
            {
                // Writing back the old text raises onValueChanged again. That text is empty or
                // already passed, so the second check accepts it and stops. ActivateInputField
                // keeps focus so the player can keep typing.
                _inputField.text = _prevNick;
                _inputField.ActivateInputField();
            }
        }
        private void CheckNameEndEdit(string nick)
        {
            if (string.IsNullOrEmpty(nick))
            {
                _inputField.text = _mainPrevNick;
            }
        }
    }
}
