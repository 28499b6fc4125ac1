/*
 * Fills the buy-more popup: duration labels, buy buttons and a close button. SetTimers and Listen
 * both assume their arrays line up with the view's serialized arrays by index. Localized hour and
 * day words are fetched once per SetTimers call and shared by every label. Unlisten releases every
 * button that Listen bound.
 */
using Acme.Localization.Controllers;
using System;
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;
using Survival.Widgets.UI.Button;

namespace Survival.Controllers.Processes.Windows.BuyMore
{
    public class BuyMoreView: SlidingWindowPrefab, IPopUp
    {
        [Inject] private LocalizationManager _localization;
        /// <summary>
        /// Two label sets per timer, indexed the same as _buttons and the settings timers.
        /// </summary>
        [SerializeField] private BuyMorePrintTime[] _printTime1;
        [SerializeField] private BuyMorePrintTime[] _printTime2;
        [SerializeField] private BuyMoreButton[] _buttons;
        [SerializeField] private UISimpleButton _close;

        public void SetTimers(int[] time)
        {
            var hours = GetStringHours();
            var days = GetStringDays();
            // The loop is bounded by _printTime1, so _printTime2 and the time array must be at
            // least as long.
            for (int i = 0; i < _printTime1.Length; i++)
            {
                _printTime1[i].Set(time[i], hours, days);
                _printTime2[i].Set(time[i], hours, days);
            }
        }

        public void Listen(Action<int> onClick, Action onClose, int[] _costs)
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].Set(_costs[i]);
                // Each button reports its own index, which the manager uses to look up that
                // timer's settings.
                _buttons[i].Listen(onClick,i);
            }

            _close.Listen(onClose);

            // Entry 0 is bound like the others, but its labels' parent and its button are then
            // hidden, so only entries from 1 onward are shown.
            _printTime1[0].transform.parent.gameObject.SetActive(false);
            _printTime2[0].transform.parent.gameObject.SetActive(false);
            _buttons[0].transform.gameObject.SetActive(false);
        }

        public override void Unlisten()
        {
            for (int i = 0; i < _buttons.Length; i++)
            {
                _buttons[i].Unlisten();
            }
            _close.Unlisten();
        }
        
        private string[] GetStringHours()
        {
            var arr = new string[3];
            for (int i = 0; i < arr.Length; i++)
            {
                // Reads keys Hour1, Hour2, Hour3 from the BuyProcessWindow table, matching the
                // three-form order BuyMorePrintTime expects.
                arr[i] = _localization.Get("BuyProcessWindow","Hour"+(i+1));
            }
            return arr;
            
        }
        private string[] GetStringDays()
        {
            var arr = new string[3];
            for (int i = 0; i < arr.Length; i++)
            {
                arr[i] = _localization.Get("BuyProcessWindow","Day"+(i+1));
            }
            return arr;
        }
    }
}
