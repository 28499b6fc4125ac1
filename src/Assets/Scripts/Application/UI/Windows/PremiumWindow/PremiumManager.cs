/*
 * Drives the weekly premium subscription window. Show fills its texts with the localized weekly
 * price, hides the close button and starts a timer. Step, called as an IStepable, reveals that
 * button after three seconds. The button handlers wired in Listen log analytics events and then
 * restore purchases, start a weekly purchase or close the window. A confirmed purchase and the
 * close button both end in OnClose, which stores a shown flag through the data service and fires
 * the back signal.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Survival.Views.UIView;
using Acme.Market;
using Acme.Localization.Controllers;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Spreadsheets.Stepables;
using Acme.Gui.Signals;

namespace MainScreen
{
    public class PremiumManager : AbstractWindowManager, IStepable
    {
        private const float CLOSE_BUTTON_DELAY = 3f;

        private readonly PremiumWindow _view;
        private readonly LocalizationManager _localization;
        private readonly SubscriptionManager _subscriptionManager;
        private readonly IDataService _dataService;
        private readonly OnBack _onBack;
        private readonly Adrvertise.AnalyticsRaft _analytics;


        public PremiumManager(PremiumWindow view,
            LocalizationManager localization,
            SubscriptionManager subscriptionManager,
            IDataService dataService,
            OnBack onBack,
            Adrvertise.AnalyticsRaft analytics) : base(view)
        {
            _view = view;
            _localization = localization;
            _subscriptionManager = subscriptionManager;
            _dataService = dataService;

            _onBack = onBack;
            _analytics = analytics;
        }

        public override void Show()
        {
            base.Show();

            string bottomText = string.Format(_localization.Get("MainScreen.Premium", "BottomText2"),
                _subscriptionManager.Price(SubscriptionManager.SubscriptionPeriod.WEEK));

            string subscribeText = string.Format(_localization.Get("MainScreen.Premium.WeekAgreement"),
                _subscriptionManager.Price(SubscriptionManager.SubscriptionPeriod.WEEK));

            _view.SetTexts(bottomText, subscribeText);

            _view.ShowCloseButton(false);
            // Time of showing. Step compares against it, and zero means the timer is idle.
            _isCounter = Time.time;

            _analytics.Subscription(Adrvertise.AnalyticsRaft.SubscriptionType.first_time,
                Adrvertise.AnalyticsRaft.SubscriptionEvents.impression);
        }

        public override void Listen()
        {
            // Eula and privacy use static handlers on PremiumForShopManager rather than methods of
            // this class.
            _view.Listen(OnCloseClick, OnBuy, OnRestore, PremiumForShopManager.OnEula, PremiumForShopManager.OnPrivacy);
        }

        #region Restore
        private void OnRestore()
        {
            _subscriptionManager.Restore();
            _analytics.Subscription(Adrvertise.AnalyticsRaft.SubscriptionType.first_time,
                Adrvertise.AnalyticsRaft.SubscriptionEvents.restore);
        }
        #endregion
        #region Buy
        private void OnBuy()
        {
            _analytics.Subscription(Adrvertise.AnalyticsRaft.SubscriptionType.first_time,
                Adrvertise.AnalyticsRaft.SubscriptionEvents.click,
                SubscriptionManager.SubscriptionPeriod.WEEK);
            _subscriptionManager.SubscribePremium(SubscriptionManager.SubscriptionPeriod.WEEK,
                OnPremiumBuySuccess);
        }

        private void OnPremiumBuySuccess(Subscription subscription, Response buyedSubscription)
        {
            // Any non-OK response ends here silently, which leaves the window open and logs no
            // confirmed event.
            if (buyedSubscription != Response.OK)
            {
                return;
            }

            _analytics.Subscription(Adrvertise.AnalyticsRaft.SubscriptionType.first_time,
                Adrvertise.AnalyticsRaft.SubscriptionEvents.confirmed,
                SubscriptionManager.SubscriptionPeriod.WEEK);

            OnClose();
        }
        #endregion

        private void OnCloseClick()
        {
            _analytics.Subscription(Adrvertise.AnalyticsRaft.SubscriptionType.first_time,
                Adrvertise.AnalyticsRaft.SubscriptionEvents.closed);
            OnClose();
        }

        private void OnClose()
        {
            // Written for both close paths before the back signal, and saved right away so it
            // persists.
            _dataService.SetBool("IsPremiumShow", true);
            _dataService.Save();
            _onBack.Fire();
        }

        private float _isCounter = 0f;
        /// <summary>
        /// Step only does work while the timer runs, so the window reports itself paused when the
        /// counter is zero or the view is inactive.
        /// </summary>
        public bool IsPaused => _isCounter == 0 || _view.gameObject.activeInHierarchy == false;

        public void Step()
        {
            // Example: shown at 10 s, the button appears on the first Step after 13 s. Resetting
            // the counter to zero means this happens once per Show.
            if (_isCounter != 0 && _isCounter + CLOSE_BUTTON_DELAY < Time.time)
            {
                _isCounter = 0f;
                _view.ShowCloseButton(true);
            }
        }
    }
}
