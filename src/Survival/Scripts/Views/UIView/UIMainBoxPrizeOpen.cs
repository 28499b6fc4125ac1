/*
 * Prize reveal window that shows one item slot, an "again" button with an optional text, and any
 * number of close buttons sharing one callback. Listen and Unlisten bind and clear the again
 * button and every close button in the array.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIMainBoxPrizeOpen : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton[] _closeButtons;
        [SerializeField]
        private UISimpleButton _againButton;

        [SerializeField]
        private Text _againText;
        [SerializeField]
        private UIUpgradableResultSlot _itemSlot;

        public void SetItem(Item item, int count)
        {
            _itemSlot.Set(item, count, false);
        }

        public void SetAgainText(string text)
        {
            // The text is activated before it is set, so this call also undoes an earlier
            // HideAgainText.
            _againText.Activate();
            _againText.text = text;
        }

        public void HideAgainText()
        {
            _againText.Deactivate();
        }

        public void Listen(Action again, Action close)
        {
            _againButton.Listen(again);
            foreach (var closeButton in _closeButtons)
            {
                closeButton.Listen(close);
            }
        }

        public override void Unlisten()
        {
            _againButton.Unlisten();
            foreach (var closeButton in _closeButtons)
            {
                closeButton.Unlisten();
            }
        }

    }
}
