/*
 * Show binds the two buttons to the given callbacks and activates the panel. Hide unbinds them and
 * deactivates it, so a hidden panel holds no callbacks.
 */
using System;
using Acme.Helpers;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Repair
{
    // The repair offer over the backpack: the item, the price in dublons, repair and close.
    public class RepairPanelView : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _price;
        [SerializeField] private UISimpleButton _repair;
        [SerializeField] private UISimpleButton _close;

        public void Show(string icon, int price, Action onRepair, Action onClose)
        {
            _icon.SetSprite(icon);
            _price.text = price.ToString();
            // Handlers from an earlier Show are removed before the new ones are bound.
            _repair.Unlisten();
            _close.Unlisten();
            _repair.Listen(onRepair);
            _close.Listen(onClose);
            gameObject.Activate();
        }

        public void Hide()
        {
            _repair.Unlisten();
            _close.Unlisten();
            gameObject.Deactivate();
        }
    }
}
