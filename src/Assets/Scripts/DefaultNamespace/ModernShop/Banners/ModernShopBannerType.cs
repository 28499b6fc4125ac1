/*
 * Two shop banner kinds; Premium holds zero and is the default.
 */
namespace DefaultNamespace.ModernShop.Banners
{
    public enum ModernShopBannerType
    {
        Premium,
        Advertise
    }
}
