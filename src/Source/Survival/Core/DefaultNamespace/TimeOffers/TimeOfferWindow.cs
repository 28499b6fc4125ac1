/*
 * A sliding window for one time offer. It shows the offer's reward items in a fixed set of slots,
 * the price on the buy button and a countdown. Listen connects the close and buy callbacks. Call
 * SetOffer before the first Update, because Update reads the offer's remaining time every frame.
 * Once that time is no longer positive, Update calls the stored close callback in place of
 * updating the timer. Each frame it also moves itself, and any HintStatusView it finds, to the end
 * of their parents' children so they draw above the rest of the UI.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Interfaces;
using DefaultNamespace.ModernShop;
using Survival.Views.HintStatus;
using JetBrains.Annotations;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOfferWindow : SlidingWindowPrefab
    {
        [SerializeField] private UISimpleButton _closeButton;
        [SerializeField] private UISimpleButton _buyButton;
        [SerializeField] private Text _buyButtonText;
        [SerializeField] private Text _timerText;
        [SerializeField] private UIUpgradableResultSlot[] _slots;

        private TimeOffer _offer;
        /// <summary>
        /// This is kept separately from the button so that Update can close the window when the
        /// timer expires.
        /// </summary>
        private Action _onClose;
        private HintStatusView _hintStatusView = null;

        public TimeOffer Offer => _offer;

        public void Listen(Action onClose, Action onBuy)
        {
            _onClose = onClose;
            _closeButton.Listen(onClose);
            _buyButton.Listen(onBuy);
        }

        public override void Unlisten()
        {
            _closeButton.Unlisten();
            _buyButton.Unlisten();
        }

        public void SetOffer(TimeOffer offer)
        {
            _offer = offer;
        }

        public void SetItems(List<ModernShopView.Thing> items)
        {
            // If either the slots or the items are missing, nothing is changed.
            if (_slots == null || items == null)
            {
                return;
            }

            for (int i = 0; i < _slots.Length; i++)
            {
                // A slot is shown only when it has an item. With 5 slots and 3 items, slots 3 and
                // 4 are hidden.
                _slots[i].gameObject.SetActive(i < items.Count);
                if (i < items.Count)
                {
                    // A quantity of exactly 1 is passed as 0. Every other quantity is passed
                    // unchanged.
                    _slots[i].Set(items[i].Item, items[i].Quantity != 1 ? items[i].Quantity : 0, false, -1);
                    // Slots that have no HintStatusComponent get no uid.
                    if (_slots[i].TryGetComponent(out HintStatusComponent hintStatusComponent))
                    {
                        hintStatusComponent.SetUid(items[i].Item.Uid.Uid);
                    }
                }
            }
        }

        public void SetCostOnButton(string cost)
        {
            _buyButtonText.text = cost;
        }

        private void SetTime(long time)
        {
            _timerText.text = $"{Acme.Utils.TimeUtil.GetHMSFromSecons(time)}";
        }

        private void Update()
        {
            if (_offer.GetRemainingTime() > 0)
            {
                SetTime(_offer.GetRemainingTime());
            }
            else
            {
                _onClose?.Invoke();
            }
            
            transform.SetAsLastSibling();
            // Once a HintStatusView is found it is cached. Until then, the search runs again every
            // frame.
            if (_hintStatusView == null)
            {
                _hintStatusView = FindObjectOfType<HintStatusView>();
            }

            if (_hintStatusView != null)
            {
                _hintStatusView.transform.SetAsLastSibling();
            }
        }
    }
}
