/*
 * Dublon-priced start button. Active and Deactive show or hide the whole object. Open and Close
 * restyle it for an affordable or unaffordable price, changing the text colour, the background
 * sprite and a white or red price label.
 */
using System;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Map
{
    public class UIDublonButton : UISimpleButton
    {
        [SerializeField]
        private Sprite _active;
        [SerializeField]
        private Color _activeColor;
        [SerializeField]
        private Sprite _deactive;
        [SerializeField]
        private Color _deactiveColor;
        [SerializeField]
        private Image _background;
        [SerializeField]
        private Text _text;
        [SerializeField]
        private Text _price;

        private Action _callback;

        public void Active()
        {
            gameObject.Activate();
        }

        public void Deactive()
        {
            gameObject.Deactivate();
        }

        public void Open(int price)
        {
            _text.color = _activeColor;
            // The price uses rich-text colour tags, so the price Text must have rich text enabled
            // to show the colour instead of the raw tags.
            _price.text = $"<color=white>{price}</color>";
            _background.sprite = _active;
        }

        public void Close(int price)
        {
            _text.color = _deactiveColor;
            _price.text = $"<color=red>{price}</color>";
            _background.sprite = _deactive;
        }
    }
}
