/*
 * Popup view that writes a header, a description and a dublon count into its Text fields and
 * routes every close button to one handler.
 */
using System;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace InteractionObjects.LongUnlock
{
    public class LongUnlockDonePopupWindow : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton[] _closeButtons;
        [SerializeField] private Text _header;
        [SerializeField] private Text _description;
        [SerializeField] private Text _amountDublonsText;

        public void Set(string header, string description, int dublons)
        {
            _header.text = header;
            _description.text = description;
            _amountDublonsText.text = dublons.ToString();
        }

        public void Listen(Action onClose)
        {
            // Each button gets the same handler, so any of them triggers the same close action.
            foreach (var button in _closeButtons)
                button.Listen(onClose);
        }

        public override void Unlisten()
        {
            foreach (var button in _closeButtons)
                button.Unlisten();
        }
    }
}
