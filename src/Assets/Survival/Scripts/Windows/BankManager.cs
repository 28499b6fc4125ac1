/*
 * Manages the bank window around the panel with uid RegularIAPs, which the constructor finds once
 * among the injected panels. Show resets the replace signals, marks the window open and attaches
 * that panel; it attaches the health panel only when the active scene is named Game. Hide clears
 * the flag and detaches the panel before handing over to the base hide. Closing fires the back
 * signal and then the buffered-item signal. Open shows nothing itself and only stores the
 * requested value in a static field of ModernShopManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Construct.Replace.Signals;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Views.UIView;
using UnityEngine;
using UnityEngine.SceneManagement;
using Survival.Windows.Panels;


namespace Survival.Windows
{
    public class BankManager : AbstractWindowManager, IRootWindow, IOpen<string>
    {
        private readonly UIBankView _view;
        private readonly OnBack _onBack;
        private readonly HealthManager _healthManager;
        private readonly AddBufferedItem _addBufferedItem;
        private readonly ReplaceSignals.Reset _replaceSignalsReset;

        private readonly IBank _iAPs;
        private readonly List<IBank> _panels;

        private bool _isPause;
        private bool _isOpen;

        public BankManager(UIBankView view, OnBack onBack, List<IBank> panels, HealthManager healthManager,
        ReplaceSignals.Reset replaceSignalsReset, AddBufferedItem addBufferedItem)
        : base(view)
        {
            _panels = panels;
            _healthManager = healthManager;
            // Find reads _panels, so the list has to be assigned first; construction throws unless
            // exactly one panel has the RegularIAPs uid.
            _iAPs = Find("RegularIAPs");
            _view = view;
            _onBack = onBack;
            _replaceSignalsReset = replaceSignalsReset;
            _addBufferedItem = addBufferedItem;

            Debug.Log($"Survival.Windows---{this.GetType().Name}=======>  " + _view.name);
        }

        /// <summary>
        /// True from Show until the next Hide.
        /// </summary>
        public bool IsOpen { get { return _isOpen; } }

        public override void Hide(Action onComplete)
        {
            _isOpen = false;
            _view.DetachPanel(_iAPs);
            base.Hide(onComplete);
        }

        public override void Show()
        {
            Debug.Log($"Survival.Windows---{this.GetType().Name}=======>  " + _view.name);
            _replaceSignalsReset.Fire();
            _isOpen = true;
            _view.AttachMain(_iAPs);
            // Outside the scene named Game the bank opens without the health panel on top.
            if (SceneManager.GetActiveScene().name == "Game")
                _view.AttachTop(_healthManager);
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(Close);
            _iAPs.Listen();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            _iAPs.Unlisten();
        }

        private void Close()
        {
            // Back fires first, then the buffered-item signal.
            _onBack.Fire();
            _addBufferedItem.Fire();
        }

        private IBank Find(string search)
        {
            return _panels.Single(x => x.Uid == search);
        }

        public void Open(string value)
        {
            // Only records the requested rubric in a static field for the shop to read; the window
            // is not shown by this call.
            DefaultNamespace.ModernShop.ModernShopManager.NeedOpenRubric = value;
        }
    }
}
