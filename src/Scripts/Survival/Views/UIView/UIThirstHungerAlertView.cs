/*
 * Alert window for thirst and hunger with close, net and rain buttons. Listen binds one callback
 * per button and also registers the close callback through ListenClose. SetHunger and SetThirst
 * write a count and a colour to the matching text.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIThirstHungerAlertView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private UISimpleButton _net;
        [SerializeField]
        private UISimpleButton _rain;
        [SerializeField]
        private Image _thirstImage;
        [SerializeField]
        private Text _thirstText;
        [SerializeField]
        private Image _hungerImage;
        [SerializeField]
        private Text _hungerText;

        public void Listen (Action onClose, Action onNet, Action onRain) {
            _close.Listen(onClose);
            ListenClose (onClose);
            _net.Listen(onNet);
            _rain.Listen(onRain);
        }
        

        public override void Unlisten () {
            _close.Unlisten();
            _net.Unlisten();
            _rain.Unlisten();
        }

        /// <summary>
        /// The colour tints the count text itself. A count of 0 displays as "0" rather than hiding
        /// the text.
        /// </summary>
        public void SetHunger (int count, Color color) {
            _hungerText.color = color;
            _hungerText.text = count.ToString();
        }
        

        public void SetThirst (int count, Color color) {
            _thirstText.color = color;
            _thirstText.text = count.ToString();
        }
    }
}
