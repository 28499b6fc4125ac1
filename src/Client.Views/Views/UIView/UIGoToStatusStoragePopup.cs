/*
 * Sliding popup with a header, description and one labelled action button; Refresh sets the three
 * texts, and Listen binds the ok button and routes both the close button and the window's own
 * close to onClose.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIGoToStatusStoragePopup : SlidingWindowPrefab
    {
        [UnityEngine.SerializeField] private Text _header;
        [UnityEngine.SerializeField] private Text _description;
        [UnityEngine.SerializeField] private UISimpleButton _okButton;
        [UnityEngine.SerializeField] private UISimpleButton _closeButton;
        [UnityEngine.SerializeField] private Text _buttonText;

        public void Listen(Action onOk, Action onClose)
        {
            _okButton.Listen(onOk);
            _closeButton.Listen(onClose);
            ListenClose(onClose);
        }

        //----------------------------------------------
        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        public void Refresh(string header, string description, string button)
        {
            // The button's label comes from the third argument and is set on a separate text, not
            // on the button itself.
            _header.text = header;
            _description.text = description;
            _buttonText.text = button;
        }
    }
}
