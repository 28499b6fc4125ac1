/*
 * Window prefab for one story step: it shows a header, body text and icon, and wires the next,
 * close and continue buttons to callbacks supplied by a controller.
 */
using System;
using Acme.Gui.Abstractions;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Stories.Views
{
    public class StorieWindowView : AbstractWindowPrefab
    {
        [SerializeField] private Text _header;
        [SerializeField] private Text _text;
        [SerializeField] private Image _icon;
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private UISimpleButton _next;
        [SerializeField] private UISimpleButton _continue;

        /// <summary>
        /// Close and continue share one callback, so finishing the last step and dismissing early
        /// take the same path.
        /// </summary>
        public void Listen(Action onNext, Action onClose)
        {
            _next.Listen(onNext);
            _close.Listen(onClose);
            _continue.Listen(onClose);
        }

        public override void Unlisten()
        {
            _next.Unlisten();
            _close.Unlisten();
            _continue.Unlisten();
        }

        /// <summary>
        /// isLast swaps next for continue, so exactly one of those two buttons is active after each
        /// refresh.
        /// </summary>
        public void Refresh(string header, string text, string icon, bool isLast)
        {
            _header.text = header;
            _text.text = text;
            UISupport.SetSprite(_icon, icon);
            _next.gameObject.SetActive(!isLast);
            _continue.gameObject.SetActive(isLast);
        }
    }
}
