/*
 * Sliding popup that offers an item for a video, coins or the shop, with a cost label, a
 * description and a fixed array of ingredient slots. Listen brings the window to the front and
 * binds the four buttons, and Unlisten clears the same four. SetCells shows one slot per
 * ingredient and hides the remaining slots.
 */
using System;
using System.Collections.Generic;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIItemPurchseWithVideoPopup : SlidingWindowPrefab
    {
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private UISimpleButton _videoButton;
        [SerializeField]
        private UISimpleButton _coinsButton;
        [SerializeField]
        private UISimpleButton _shopButton;
        [SerializeField]
        private UISimpleButton _closeButton;
        [SerializeField]
        private Text _description;

        [SerializeField]
        private UIUpgradableResultSlot[] _cells;


        public void Listen(Action onVideo, Action onCoins, Action onClose, Action onShop)
        {
            // Makes the popup the last child of its parent, so it draws over the windows that came
            // before it.
            this.transform.SetAsLastSibling();
            _videoButton.Listen(onVideo);
            _coinsButton.Listen(onCoins);
            _closeButton.Listen(onClose);
            _shopButton.Listen(onShop);
        }

        public override void Unlisten()
        {
            _videoButton.Unlisten();
            _coinsButton.Unlisten();
            _shopButton.Unlisten();
            _closeButton.Unlisten();
        }

        public void SetCost(int cost)
        {
            this._cost.text = cost.ToString();
            GameObjectHelpers.Deactivate(this._coinsButton);
        }

        public void SetVisibleVideoButton(bool visible)
        {
            // The video and shop buttons share one visibility flag and always show or hide
            // together.
            this._videoButton.gameObject.SetActive(visible);
            this._shopButton.gameObject.SetActive(visible);
        }

        public void SetCells(List<Ingredient> items)
        {
            // The loop runs over the slot array, not the list. With 5 slots and 3 ingredients,
            // slots 0–2 are filled and shown and slots 3–4 are hidden. Any ingredients beyond the
            // slot count are not displayed.
            for (int i = 0; i < _cells.Length; i++)
            {
                _cells[i].gameObject.SetActive(i < items.Count);
                if (i < items.Count)
                    _cells[i].Set(items[i].Item, items[i].Amount, false);
            }
        }

        public void SetDescription(string text)
        {
            _description.text = text;
        }


    }
}
