/*
 * Main menu view that wires its buttons to callbacks supplied by a manager and runs two slide-in
 * panels, sandbox and premium, through Animator "Show" and "Hide" triggers. Listen must be called
 * before the buttons do anything, and Unlisten clears every button it hooked, including each entry
 * of the two close-button arrays. The panels are kept apart by the _isSandboxOpen and
 * _isPremiumOpen flags: neither opens while the other is open, but closing always proceeds.
 * Premium state is read from the static SubscriptionManager.IsPremium and shown either as an
 * expiry line or as the open-premium button.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Map;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using DG.Tweening;
using Survival.Models;
using Acme.Helpers;
using Acme.Cloud.DataService.Interfaces;
using Save;
using Survival.Windows;
using Acme.Localization.Controllers;
using System.Globalization;
using Adrvertise;
using Installers;
using LoadLevelManager.Signals;
using Survival.Windows.Panels;

namespace DefaultNamespace.MainScreen
{
    public class MainScreenWindow : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _playButton;

        [Header("Песочница")]
        [SerializeField]
        private UISimpleButton _startSandboxButton;
        [SerializeField]
        private UISimpleButton _openSandboxButton;
        /// <summary>
        /// Several close buttons can exist for one panel; each gets the same close handler in
        /// Listen.
        /// </summary>
        [SerializeField]
        private UISimpleButton[] _closeSandboxButton;
        [SerializeField]
        private UISimpleButton _buySandboxButton;
        [SerializeField]
        private Animator _sandboxAnimator;

        [Header("Премиум")]
        [SerializeField]
        private Animator _premiumAnimator;
        [SerializeField]
        private UISimpleButton _openPremiumButton;
        [SerializeField]
        private UISimpleButton[] _closePremiumButton;
        [SerializeField]
        private UISimpleButton _premiumButton;
        [SerializeField]
        private Text _expiredText;

        /// <summary>
        /// Stays null until SetSidePanel is called, and BringSidePanel does nothing while it is
        /// null.
        /// </summary>
        private SidePanelManager _sidePanel;

        [Inject]
        SubscriptionManager _subscription;
        [Inject]
        private LocalizationManager _localization;

        bool _isPremium;
        /// <summary>
        /// Record the state the last Show call left each panel in; each Show method reads the other
        /// panel's flag to refuse opening both at once.
        /// </summary>
        bool _isSandboxOpen;
        bool _isPremiumOpen;

        /// <summary>
        /// Play, start-sandbox, buy-sandbox and the subscribe button forward straight to the given
        /// callbacks, while opening and closing the panels is handled inside the view.
        /// </summary>
        public void Listen(Action onPlay, Action onSandbox, Action onPremium, Action onBuySandbox)
        {
            _playButton.Listen(onPlay);
            _startSandboxButton.Listen(onSandbox);
            _buySandboxButton.Listen(onBuySandbox);

            _openSandboxButton.Listen(() => ShowSandboxWindow(true));
            for (int i = 0; i < _closeSandboxButton.Length; i++)
            {
                _closeSandboxButton[i].Listen(() => ShowSandboxWindow(false));
            }

            _openPremiumButton.Listen(() => ShowPremiumWindow(true));
            for (int i = 0; i < _closePremiumButton.Length; i++)
            {
                _closePremiumButton[i].Listen(() => ShowPremiumWindow(false));
            }
            _premiumButton.Listen(onPremium);
        }

        public override void Unlisten()
        {
            _playButton.Unlisten();
            _startSandboxButton.Unlisten();
            _openSandboxButton.Unlisten();
            _buySandboxButton.Unlisten();
            for (int i = 0; i < _closeSandboxButton.Length; i++)
            {
                _closeSandboxButton[i].Unlisten();
            }
            _openPremiumButton.Unlisten();
            for (int i = 0; i < _closePremiumButton.Length; i++)
            {
                _closePremiumButton[i].Unlisten();
            }
            _premiumButton.Unlisten();
        }

        /// <summary>
        /// Shows exactly one of the two sandbox buttons: enabled shows the start button and hides
        /// the one that opens the sandbox panel, disabled does the reverse.
        /// </summary>
        public void EnableSandboxButton(bool enable)
        {
            _startSandboxButton.gameObject.SetActive(enable);
            _openSandboxButton.gameObject.SetActive(!enable);
        }

        /// <summary>
        /// Sets the panel to its closed-window ordering right away, the same state a closed panel
        /// leaves it in.
        /// </summary>
        public void SetSidePanel(SidePanelManager sidePanel)
        {
            _sidePanel = sidePanel;
            BringSidePanel(false);
        }

        private void BringSidePanel(bool showWindow)
        {
            if (_sidePanel == null)
            {
                return;
            }

            _sidePanel.SetSubling(showWindow);
        }

        /// <summary>
        /// The premium text is refreshed before the guard, so even a refused open leaves the expiry
        /// line current; a refused open also leaves _isPremiumOpen unchanged.
        /// </summary>
        public void ShowPremiumWindow(bool show)
        {
            PremiumRefresh();
            if (show && _isSandboxOpen)
            {
                return;
            }

            // Moving the panel to the last sibling makes it draw above the rest of the window
            // before the animation trigger fires.
            _premiumAnimator.gameObject.transform.SetAsLastSibling();
            BringSidePanel(show);
            _premiumAnimator.SetTrigger(show == false ? "Hide" : "Show");
            _isPremiumOpen = show;
        }

        /// <summary>
        /// With premium active, shows the localized expiry label followed by the expiry time and
        /// hides the open button, so no new subscription is offered; without premium, hides the
        /// label and shows the button.
        /// </summary>
        public void PremiumRefresh()
        {
            if (SubscriptionManager.IsPremium)
            {
                GameObjectHelpers.Activate(_expiredText);
                var expiredTime = _subscription.GetPremiumExpired();
                // Converted to local time and formatted with the general "G" pattern of the
                // installed UI culture rather than the current thread culture.
                var expiredTimeStr = expiredTime.ToLocalTime().ToString("G", System.Globalization.CultureInfo.InstalledUICulture);
                string text = _localization.Get("Subscription.Premium.Expired") + "\r\n" + expiredTimeStr;
                _expiredText.text = text;
                GameObjectHelpers.Deactivate(_openPremiumButton);
            }
            else
            {
                GameObjectHelpers.Deactivate(_expiredText);
                GameObjectHelpers.Activate(_openPremiumButton);
            }
        }

        /// <summary>
        /// Mirror of ShowPremiumWindow without the premium refresh: opening is blocked while the
        /// premium panel is open, while closing always runs and clears _isSandboxOpen.
        /// </summary>
        public void ShowSandboxWindow(bool show)
        {
            if (show && _isPremiumOpen)
            {
                return;
            }

            _sandboxAnimator.gameObject.transform.SetAsLastSibling();
            BringSidePanel(show);
            _sandboxAnimator.SetTrigger(show == false ? "Hide" : "Show");
            _isSandboxOpen = show;
        }
    }

}
