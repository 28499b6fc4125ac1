/*
 * Declares a read-only HasNoAds flag for whoever implements this interface.
 */
namespace Acme.Interfaces
{
    public interface IGetNoAdsStatus
    {
        bool HasNoAds { get; }
    }
}
