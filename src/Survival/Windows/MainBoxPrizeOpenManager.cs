/*
 * Shows the prize from the main box in a popup. Open stores the prize and fills the view with its
 * item and count. It also either hides the reopen text or formats it from AgainCount and the
 * number of costs in the "MainBox" box settings. Listen wires the view's again and close buttons;
 * both go back through OnBack, and close first runs the prize's optional callback. Open has to run
 * before either button is used, because OnClose reads the stored prize.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Things.Models;
using Zenject;

namespace Survival.Windows
{
    public class MainBoxPrizeOpenManager : AbstractWindowManager,
        IOpen<MainBoxPrizeOpenManager.PrizeForMainBox>,
        IPopUp
    {
        public class PrizeForMainBox
        {
            public readonly int AgainCount;
            public readonly Item Item;
            public readonly int Count;
            /// <summary>
            /// Optional callback run by the close button just before going back; when it is null,
            /// close only goes back.
            /// </summary>
            public readonly Action OnClose;

            public PrizeForMainBox(int againCount, Item item, int count, Action onClose = null)
            {
                AgainCount = againCount;
                Item = item;
                Count = count;
                OnClose = onClose;
            }
        }

        private readonly UIMainBoxPrizeOpen _view;
        private readonly LocalizationManager _localization;
        private readonly Boxes.BoxSetting _setting;
        private readonly OnBack _onBack;
        private PrizeForMainBox _prize;

        public MainBoxPrizeOpenManager(
            UIMainBoxPrizeOpen view,
            LocalizationManager localization,
            Boxes.BoxSettings settings,
            OnBack onBack) : base(view)
        {
            _view = view;
            _localization = localization;
            _onBack = onBack;
            // Settings for the "MainBox" entry; the length of its Costs array fills the second
            // slot of the reopen text.
            _setting = settings.Get("MainBox");
            UnityEngine.Debug.Log("Survival.Windows----MainBoxPrizeOpenManager=========>   " + _view.name);
        }

        public override void Listen()
        {
            _view.Listen(OnAgain, OnClose);
        }

        private void OnClose()
        {
            // Depends on Open having stored a prize first.
            if (_prize.OnClose != null)
                _prize.OnClose();
            _onBack.Fire();
        }

        private void OnAgain()
        {
            // Again only goes back; unlike close, it never runs the prize's OnClose callback.
            _onBack.Fire();
        }

        public void Open(PrizeForMainBox value)
        {
            UnityEngine.Debug.Log("Survival.Windows----MainBoxPrizeOpenManager=========>   " + _view.name);
            _prize = value;
            // A negative AgainCount hides the reopen line; zero or more shows it. For example,
            // AgainCount 1 with three configured costs formats the localized "Reopen" pattern with
            // {0}=1 and {1}=3.
            if (value.AgainCount < 0)
            {
                _view.HideAgainText();
            }
            else
            {
                _view.SetAgainText(string.Format(_localization.Get("MainBox", "Reopen"),
                    value.AgainCount, 
                    _setting.Costs.Length));
            }
            _view.SetItem(value.Item, value.Count);
        }
    }
}
