/*
 * Wraps MarketController purchases and subscriptions with a connectivity check and a loading
 * indicator. Each call first asks AdvertiseShow.NoInternet. When offline, it opens the alert popup
 * with "NoInternet" and returns without invoking the callback. Otherwise it starts loading,
 * forwards to the controller, and in the controller's callback stops loading before passing the
 * result on.
 */
using System;
using Acme.Market;
using DefaultNamespace;
using UnityEngine;

namespace Plugins.Extensions.Acme.Market.Controllers
{
    public class MarketProxy
    {
        private readonly MarketController _marketController;
        private readonly Other.Loading _loading;

        private readonly Transitions _transitions;

        public MarketProxy(MarketController marketController, Other.Loading loading, Transitions transitions)
        {
            _marketController = marketController;
            _loading = loading;
            _transitions = transitions;
        }

        public void Buy(string uid, Action<Goods, Response> onComplete)
        {
            if (AdvertiseShow.NoInternet())
            {
                _transitions.Alert.Fire("NoInternet");
                return;
            }

            // Stop runs before onComplete, so the indicator is already closed when the caller
            // handles the result.
            _loading.Run();
            _marketController.Buy(uid, (goods, resp) =>
            {
                _loading.Stop();
                onComplete(goods, resp);
            });
        }

        public void Buy(Goods goods, Action<Goods, Response> onComplete)
        {
            if (AdvertiseShow.NoInternet())
            {
                _transitions.Alert.Fire("NoInternet");
                return;
            }

            // Only this overload tolerates a missing loading indicator.
            if(_loading != null)
                _loading.Run();
            _marketController.Buy(goods, (goodss, resp) =>
            {
                if(_loading != null)
                    _loading.Stop();
                onComplete(goodss, resp);
            });
        }

        public void Subscribe(string uid, Action<Subscription, Response> onComplete)
        {
            if (AdvertiseShow.NoInternet())
            {
                _transitions.Alert.Fire("NoInternet");
                return;
            }

            _loading.Run();
            _marketController.Subscribe(uid, (subscr, resp) =>
            {
                _loading.Stop();
                onComplete(subscr, resp);
            });
        }

        public string Price(string uid)
        {
            var price = _marketController.Price(uid);
            // A null or empty price is logged and shown as "-".
            if (string.IsNullOrEmpty(price))
            {
                Debug.LogError($"нет цены для {uid}");
                return "-";
            }

            return price;
        }

        /// <summary>
        /// Holds the opener for the alert popup, created once from the windows controller and fired
        /// with an alert key.
        /// </summary>
        public class Transitions
        {
            public readonly global::Acme.Gui.Signals.OpenSignal<Survival.Windows.AlertAttentionPopupManager, string> Alert;

            public Transitions(global::Acme.Gui.Controllers.WindowsController windows)
            {
                Alert = windows.Window<Survival.Windows.AlertAttentionPopupManager, string>();
            }
        }
    }
}
