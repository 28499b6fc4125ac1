// Stand-in for the store billing SDK (in-app purchases and subscriptions) behind Acme.Market.MarketController:
// there is no store headless, so every purchase and subscription answers unpaid and the store gives no prices.
// Only a test's own call (SetPaidForTest) may make a product answer paid.
using System.Collections.Generic;
using UnityEngine;

namespace Services.Billing
{
    public static class Store
    {
        private static readonly HashSet<string> _paidForTest = new HashSet<string>();
        private static readonly HashSet<string> _subscriptions = new HashSet<string>();

        public static void SetPaidForTest(string productId, bool paid)
        {
            if (paid)
            {
                _paidForTest.Add(productId);
            }
            else
            {
                _paidForTest.Remove(productId);
                _subscriptions.Remove(productId);
            }
        }

        public static bool Initialize()
        {
            Debug.Log("[Billing] initialized (headless store: nothing is paid)");
            return true;
        }

        public static bool Purchase(string productId)
        {
            bool paid = _paidForTest.Contains(productId);
            Debug.Log("[Billing] purchase " + productId + ": " + (paid ? "paid" : "unpaid"));
            return paid;
        }

        public static bool Subscribe(string productId)
        {
            bool paid = Purchase(productId);
            if (paid)
            {
                _subscriptions.Add(productId);
            }

            return paid;
        }

        public static bool IsSubscribed(string productId)
        {
            return _subscriptions.Contains(productId);
        }

        public static void Restore()
        {
            Debug.Log("[Billing] restore: " + _subscriptions.Count + " subscription(s)");
        }

        public static string Price(string productId)
        {
            return null;
        }
    }
}
