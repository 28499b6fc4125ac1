/*
 * Banner variant that hides itself instead of wiring clicks when SubscriptionManager reports
 * premium, so premium players never get its click callback registered.
 */
using System;
using Survival.Widgets.UI.Button;

namespace DefaultNamespace.ModernShop.Banners
{
    public class PremiumBanner : ModernShopBanner
    {
        public override void Listen(Action<ModernShopBannerType> onClick)
        {
            if (SubscriptionManager.IsPremium)
            {
                gameObject.SetActive(false);
                return;
            }
            
            base.Listen(onClick);
        }
    }
}
