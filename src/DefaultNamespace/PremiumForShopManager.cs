/*
 * Shop version of the premium subscription popup: it shows prices for three periods, starts a
 * purchase for the chosen one, and reports impression, click, confirmation and close events to
 * analytics tagged as shop. A button index from the view is mapped to a period by GetPeriod, and
 * the last clicked index is kept so the confirmation is reported for the same period. Closing, by
 * button or after a successful purchase, fires the OnBack signal rather than hiding the window
 * directly.
 */
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using DG.Tweening;
using MainScreen;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace MainScreen
{
    public class PremiumForShopManager : AbstractWindowManager, IPopUp
    {
        private static string _eulaUrl = "http://publisher.example/eula.html";
        private static string _privacyUrl = "http://publisher.example/privacy.html";

        private readonly PremiumWindowForShop _view;
        private readonly LocalizationManager _localization;
        private readonly SubscriptionManager _subscriptionManager;
        private readonly OnBack _onBack;
        private readonly AnalyticsRaft _analytics;

        private float _isCounter;
        /// <summary>
        /// Index of the last buy click, read in OnPremiumBuySuccess; if two purchases start before
        /// a response, the confirmation reports the later index.
        /// </summary>
        private int _lastClickedSubscription;
        
        public PremiumForShopManager(
            PremiumWindowForShop view, 
            LocalizationManager localization,
            SubscriptionManager subscriptionManager, 
            OnBack onBack,
            AnalyticsRaft analytics)
            : base(view)
        {
            _view = view;
            _localization = localization;
            _subscriptionManager = subscriptionManager;
            _onBack = onBack;
            _analytics = analytics;
        }

        public override void Show()
        {
            base.Show();

            // Only the weekly price goes through the localized "BottomText2" template via
            // String.Format; the month and year labels get the raw price strings.
            string weekText = String.Format(_localization.Get("MainScreen.Premium", "BottomText2"),
                _subscriptionManager.Price(SubscriptionManager.SubscriptionPeriod.WEEK));
            string monthText = _subscriptionManager.Price(SubscriptionManager.SubscriptionPeriod.MONTH);
            string yearText = _subscriptionManager.Price(SubscriptionManager.SubscriptionPeriod.YEAR);
            _view.SetCostTexts(weekText, monthText, yearText);
            
            // The impression event carries NONE because no period has been chosen yet.
            _analytics.Subscription(AnalyticsRaft.SubscriptionType.shop, 
                AnalyticsRaft.SubscriptionEvents.impression, 
                SubscriptionManager.SubscriptionPeriod.NONE);
        }

        public override void Listen()
        {
            _view.Listen(
                OnCloseWindow,
                OnBuy,
                OnEula,
                OnPrivacy);
        }

        /// <summary>
        /// The period is derived once and used for both the click event and the purchase request.
        /// </summary>
        private void OnBuy(int index)
        {
            var period = GetPeriod(index);
            _analytics.Subscription(AnalyticsRaft.SubscriptionType.shop, 
                AnalyticsRaft.SubscriptionEvents.click, 
                period);
            
            _lastClickedSubscription = index;
            _subscriptionManager.SubscribePremium(period, OnPremiumBuySuccess);
        }

        /// <summary>
        /// Maps button order 0 to WEEK, 1 to MONTH and 2 to YEAR; any other index, such as -1 or 3,
        /// gives NONE.
        /// </summary>
        private SubscriptionManager.SubscriptionPeriod GetPeriod(int index)
        {
            switch (index)
            {
                case 0:
                    return SubscriptionManager.SubscriptionPeriod.WEEK;
                case 1:
                    return SubscriptionManager.SubscriptionPeriod.MONTH;
                case 2:
                    return SubscriptionManager.SubscriptionPeriod.YEAR;
            }
            
            return SubscriptionManager.SubscriptionPeriod.NONE;
        }

        private void OnPremiumBuySuccess(Acme.Market.Subscription subscription, Acme.Market.Response response)
        {
            // A failed or cancelled response keeps the window open and sends no confirmation
            // event.
            if(response != Acme.Market.Response.SUCCESS) return;
            
            _analytics.Subscription(AnalyticsRaft.SubscriptionType.shop, 
                AnalyticsRaft.SubscriptionEvents.confirmed, 
                GetPeriod(_lastClickedSubscription));
            
            OnClose();
        }

        private void OnCloseWindow()
        {
            _analytics.Subscription(AnalyticsRaft.SubscriptionType.shop, 
                AnalyticsRaft.SubscriptionEvents.closed, 
                SubscriptionManager.SubscriptionPeriod.NONE);

            OnClose();
        }

        /// <summary>
        /// Both close paths end here, so each close is a single OnBack signal.
        /// </summary>
        private void OnClose()
        {
            _onBack.Fire();
        }

        private static void OnLink(string url)
        {
            Application.OpenURL(url);
        }

        /// <summary>
        /// Static and needing no instance; Application.OpenURL hands the fixed address to the
        /// system, outside the app.
        /// </summary>
        public static void OnEula()
        {
            OnLink(_eulaUrl);
        }

        public static void OnPrivacy()
        {
            OnLink(_privacyUrl);
        }
    }
}
