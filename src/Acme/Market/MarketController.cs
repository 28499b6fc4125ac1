/*
 * Callers register with ListenInitialize and call Initialize, which asks Store once; only on
 * success do the queued callbacks run, each with true, and later registrants are called at once.
 * Until then every purchase and subscription reports Failed, prices are empty and Restore does
 * nothing, without touching the store. Buying by uid looks the goods up in the GoodsDataBase
 * resource, loaded on first use.
 */
using System;
using System.Collections.Generic;
using Services.Billing;
using UnityEngine;

namespace Acme.Market
{
    // The game's store front (project-wide): connects the billing store once, buys goods and subscriptions.
    public class MarketController
    {
        /// <summary>
        /// Callbacks waiting for a successful initialize; they are never called with false.
        /// </summary>
        private readonly List<Action<bool>> _onInitialize = new List<Action<bool>>();
        private GoodsDataBase _goods;
        private bool _isInitialized;

        public void ListenInitialize(Action<bool> onInitialize)
        {
            if (_isInitialized)
            {
                onInitialize(true);
                return;
            }

            _onInitialize.Add(onInitialize);
        }

        public void Initialize()
        {
            // A failed Store.Initialize leaves the controller uninitialized, so Initialize can be
            // tried again and waiting callbacks stay queued.
            if (_isInitialized || !Store.Initialize())
            {
                return;
            }

            _isInitialized = true;
            // The queue is copied and cleared before any callback runs, so each runs once even if
            // one of them calls Initialize or ListenInitialize.
            var listeners = _onInitialize.ToArray();
            _onInitialize.Clear();
            foreach (var listener in listeners)
            {
                listener(true);
            }
        }

        public void Buy(string uid, Action<Goods, Response> onComplete)
        {
            // An unknown uid gets a throwaway consumable Goods with price 0 and no reward, so the
            // store is still asked by that uid.
            Buy(Find(uid) ?? new Goods(uid, 0, true, new Valuable[0]), onComplete);
        }

        public void Buy(Goods goods, Action<Goods, Response> onComplete)
        {
            bool paid = _isInitialized && Store.Purchase(goods.Uid);
            // The answer comes back synchronously from the bool of Store.Purchase.
            onComplete?.Invoke(goods, paid ? Response.Success : Response.Failed);
        }

        public void Subscribe(string uid, Action<Subscription, Response> onComplete)
        {
            bool paid = _isInitialized && Store.Subscribe(uid);
            onComplete?.Invoke(new Subscription(uid), paid ? Response.Success : Response.Failed);
        }

        public bool IsSubscriptionEnabled(string uid)
        {
            return _isInitialized && Store.IsSubscribed(uid);
        }

        public void Restore()
        {
            if (_isInitialized)
            {
                Store.Restore();
            }
        }

        public string Price(string uid)
        {
            // A null price from the store becomes an empty string.
            return _isInitialized ? Store.Price(uid) ?? string.Empty : string.Empty;
        }

        public string Price(Goods goods)
        {
            return Price(goods.Uid);
        }

        private Goods Find(string uid)
        {
            if (_goods == null)
            {
                _goods = Resources.Load<GoodsDataBase>(nameof(GoodsDataBase));
            }

            return _goods.All?.Find(x => x.Uid == uid);
        }
    }
}
