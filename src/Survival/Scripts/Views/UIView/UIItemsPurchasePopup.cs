/*
 * Sliding yes/no purchase confirmation with a cost label. Listen brings it to the front and routes
 * the close button, the no button and the base close hook all to onNo, so every way of dismissing
 * it counts as a refusal. Refresh only rewrites the cost text.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIItemsPurchasePopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private UISimpleButton _yesButton;
        [SerializeField]
        private UISimpleButton _closeButton;
        [SerializeField]
        private UISimpleButton _noButton;

        public void Listen(Action onYes, Action onNo)
        {
            this.transform.SetAsLastSibling();
            _closeButton.Listen(onNo);
            _noButton.Listen(onNo);
            _yesButton.Listen(onYes);
            ListenClose(onNo);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _noButton.Unlisten();
            _yesButton.Unlisten();
        }

        public void Refresh(int cost)
        {
            _cost.text = cost.ToString();
        }
    }
}
