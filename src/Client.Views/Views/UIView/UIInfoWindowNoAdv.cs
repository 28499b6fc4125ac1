/*
 * Sliding info window with ok and close buttons; Listen routes the close button and the window's
 * own close to onClose and the ok button to onOk.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIInfoWindowNoAdv : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _okButton;
        [SerializeField] private UISimpleButton _closeButton;

        public void Listen(Action onOk, Action onClose)
        {
            _closeButton.Listen(onClose);
            ListenClose(onClose);
            _okButton.Listen(onOk);
        }

        //----------------------------------------------
        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _okButton.Unlisten();
        }
    }
}
