/*
 * Creates and updates a row of icon buttons, one for each active time offer. TimeOfferIconPanel is
 * the view. It creates button prefabs under a container, hands each one the current click callback
 * and the offer's shop uid, and destroys them when asked. TimeOfferIconPanelManager keeps the list
 * of buttons it created. Before it creates a button, it copies the icon from the graphics lookup
 * onto the offer. Later it finds buttons by matching their Uid to an offer's ShopUid so it can
 * remove them or refresh their timers. Set the callback with Listen before adding buttons, because
 * each button receives it when it is created.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival;
using Survival.Widgets.UI.Button;
using TMPro;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    public class TimeOfferIconPanel : AbstractPanel
    {
        [SerializeField] private Transform _placeForButtons;
        [SerializeField] private TimeOfferButton _buttonPrefab;

        /// <summary>
        /// Only buttons created after Listen receive this callback.
        /// </summary>
        private Action<string> _action;

        public void Listen(Action<string> onClick)
        {
            _action = onClick;
        }

        public void Unlisten()
        {
            _action = null;
        }

        public TimeOfferButton AddButton(TimeOffer offer)
        {
            // Passing false makes the button keep its prefab-local layout inside the container.
            var button = Instantiate(_buttonPrefab, _placeForButtons, false);
            button.Listen(_action, offer.ShopUid);
            button.SetIcon(offer.Icon);
            return button;
        }

        public void RemoveButton(TimeOfferButton button)
        {
            button.Unlisten();
            // The button drops its callback before its GameObject is destroyed.
            Destroy(button.gameObject);
        }
    }

    public class TimeOfferIconPanelManager : IHud, IPanel
    {
        private readonly TimeOfferIconPanel _panel;
        private readonly TimeOffersGraphics _graphics;
        private Action _onClick;
        private List<TimeOfferButton> _buttons;

        public TimeOfferIconPanelManager(TimeOfferIconPanel panel, TimeOffersGraphics graphics)
        {
            _panel = panel;
            _graphics = graphics;
        }
        
        public string Uid => "TimeOfferIconPanel";
        public void Attach(Transform parent)
        {
            _panel.Attach(parent);
            // Moving the panel to the end of its parent's children draws it above its siblings.
            _panel.transform.SetAsLastSibling();
        }

        public void Detach()
        {
            _panel.Detach();
        }

        public void Listen()
        {
        }

        public void Unlisten()
        {
            _panel.Unlisten();
        }

        public void CreateButtons(List<TimeOffer> activeOffers, Action<string> onClick)
        {
            // Existing buttons are removed first, so calling this again rebuilds the row and does
            // not add a second copy of each button.
            DestroyButtons();
            _panel.Listen(onClick);
            for (int i = 0; i < activeOffers.Count; i++)
            {
                // The icon is written onto the offer object itself, and AddButton then reads it
                // from there.
                activeOffers[i].Icon = _graphics.Get(activeOffers[i].ShopUid).Icon;
                var button = _panel.AddButton(activeOffers[i]);
                _buttons.Add(button);
            }

            Refresh(activeOffers);
        }

        public void AddButton(TimeOffer offer, Action<string> onClick)
        {
            _panel.Listen(onClick);
            if (_buttons == null)
            {
                _buttons = new List<TimeOfferButton>();
            }

            offer.Icon = _graphics.Get(offer.ShopUid).Icon;

            var button = _panel.AddButton(offer);
            _buttons.Add(button);
        }

        public void RemoveButton(TimeOffer offer)
        {
            // Returns -1 when no button's Uid matches the ShopUid. In that case an error is logged
            // and nothing is removed.
            int index = _buttons.FindIndex(x => x.Uid == offer.ShopUid);
            if (index == -1)
            {
                Debug.LogError("чей то нету кнопки для удаления " + offer.ShopUid);
                return;
            }
            _panel.RemoveButton(_buttons[index]);
            _buttons.RemoveAt(index);
        }

        private void DestroyButtons()
        {
            // On the first call the list is created here. Nothing exists yet to destroy.
            if (_buttons == null)
            {
                _buttons = new List<TimeOfferButton>();
                return;
            }
            for (int i = 0; i < _buttons.Count; i++)
            {
                _panel.RemoveButton(_buttons[i]);
            }
        
            _buttons.Clear();
        }

        public void Refresh(List<TimeOffer> activeOffers)
        {
            for (int i = 0; i < activeOffers.Count; i++)
            {
                TimeOfferButton button = _buttons.Find(x => x.Uid == activeOffers[i].ShopUid);
                // Offers that have no button are skipped.
                if (button == null)
                {
                    continue;
                }

                long time = activeOffers[i].GetRemainingTime();
                // Zero or a negative remaining time hides the button but keeps it in _buttons. For
                // example, a remaining time of 0 hides the button, while 90 passes 90 to SetTime.
                if (time > 0)
                {
                    button.SetTime(time);
                }
                else
                {
                    button.gameObject.SetActive(false);
                }
            }
        }
    }
}
