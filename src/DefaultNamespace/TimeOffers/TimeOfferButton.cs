using System;
using Acme.Utils;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.TimeOffers
{
    // The HUD button of an active time offer: its icon and the time left; a tap opens the offer.
    public class TimeOfferButton : MonoBehaviour
    {
        [SerializeField] private UISimpleButton _button;
        [SerializeField] private Image _icon;
        [SerializeField] private Text _time;

        public string Uid { get; private set; }

        public void Listen(Action<string> onClick, string uid)
        {
            Uid = uid;
            _button.Listen(onClick, uid);
        }

        public void Unlisten()
        {
            _button.Unlisten();
        }

        public void SetIcon(Sprite icon)
        {
            _icon.sprite = icon;
        }

        public void SetTime(long seconds)
        {
            _time.text = TimeUtil.GetHMSFromSecons(seconds);
        }
    }
}
