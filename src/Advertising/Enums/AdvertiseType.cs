/*
 * Ad formats; each name is passed as text to the ad network.
 */
namespace Advertising.Enums
{
    public enum AdvertiseType
    {
        Interstitital,
        Video,
        Banner
    }
}
