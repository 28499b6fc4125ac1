/*
 * Alert popup on the sliding window base with header, attention and description texts. Listen
 * sends one callback to the close button, the base close hook and the ok button, so every way out
 * runs the same action.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIAlertAttentionPopup : SlidingWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _attention;
        [SerializeField] private Text _description;
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public UIAlertAttentionPopup()
        {
        }


        public void Listen(Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _okButton.Listen(onClose);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }

        /// <summary>
        /// All three texts are written exactly as given. Unlike the plain alert popup, the header
        /// is not upper-cased.
        /// </summary>
        public void Refresh(string header, string attention, string description)
        {
            _header.text = header;
            _description.text = description;
            _attention.text = attention;
        }
    }
}
