/*
 * Lottery box window with prize slots, a timer and three open buttons (free, video, paid), plus
 * two close buttons. Listen and Unlisten index _close[0] and _close[1] directly, so the array
 * needs at least two entries, and both share one close callback. SetCost picks which open button
 * shows from the cost, SetClose hides all three, and SetPrizes fills slots in order after hiding
 * every slot.
 */
using Acme.Gui.Abstractions;
using System;
using System.Collections.Generic;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Acme.Helpers;
using System.Linq;
using Acme.Localization.Controllers;
using Survival.Widgets;
using Survival.Windows;
using Things;
using Things.Models;
using static Survival.Windows.MainBoxPrizeOpenManager;

namespace Survival.Views.UIView
{
    public class UILotteryBoxWindow : AbstractWindowPrefab
    {
        [SerializeField]
        private UIUpgradableResultSlot[] _slots;
        [SerializeField]
        private Text _timer;
        [Header("Buttons")]
        [SerializeField]
        private UISimpleButton[] _close;
        [SerializeField]
        private UISimpleButton _openFree;
        [SerializeField]
        private UISimpleButton _openVideo;
        [SerializeField]
        private UISimpleButton _open;
        [SerializeField]
        private Text _cost;


        [SerializeField]
        private Text _description;

        public void Listen(Action onClose, Action onOpenFree, Action onOpenVideo, Action onOpen)
        {
            _close[0].Listen(onClose);
            _close[1].Listen(onClose);
            _openFree.Listen(onOpenFree);
            _openVideo.Listen(onOpenVideo);
            _open.Listen(onOpen);
        }

        public override void Unlisten()
        {
            _close[0].Unlisten();
            _close[1].Unlisten();
            _openFree.Unlisten();
            _openVideo.Unlisten();
            _open.Unlisten();
        }

        public void SetCost(int cost)
        {
            // Any cost update hides the second close button.
            _close[1].Deactivate();

            // 0 and -1 both choose the free button. A cost of 50 instead shows the paid button
            // labeled "50", and the video button is hidden in both branches.
            if (cost == 0 || cost == -1)
            {
                _openFree.Activate();
                _openVideo.Deactivate();
                _open.Deactivate();
            }
            else
            {
                _openFree.Deactivate();
                _openVideo.Deactivate();
                _open.Activate();
                _cost.text = cost.ToString();
            }

        }

        public void SetClose()
        {
            _openFree.Deactivate();
            _openVideo.Deactivate();
            _open.Deactivate();
        }

        public void SetTimer(string timer)
        {
            // While the timer is hidden, a call only activates it and leaves the old text in
            // place. The new string appears from the next call on.
            if (_timer.isActiveAndEnabled)
                _timer.text = timer;
            else
                _timer.Activate();
        }

        public void DeactivateTimer()
        {
            _timer.Deactivate();
        }

        public void SetPrizes(List<PrizeForMainBox> prizes)
        {
            // Hiding every slot first stops slots past the new prize count from showing earlier
            // prizes.
            foreach (var cell in _slots)
            {
                cell.Deactivate();
            }

            // Prize i goes into slot i, so the list must not be longer than _slots.
            for (int i = 0; i < prizes.Count; i++)
            {
                _slots[i].Activate();

                _slots[i].Set(prizes[i].Item, prizes[i].Count, true);
            }
        }
    }
}
