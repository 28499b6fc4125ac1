/*
 * Keeps the no-ads flag in memory only, behind both status interfaces. It starts false, On and Off
 * set it, and Toggle flips it, so two toggles restore the original value.
 */
using Acme.Interfaces;
using Zenject;

namespace Installers
{
    public class MockNoAdsStatus : INoAdsStatus, IGetNoAdsStatus
    {
        [Inject]
        public MockNoAdsStatus()
        {
            
        }
        
        #region INoAdsStatus

        public void On()
        {
            HasNoAds = true;
        }

        public void Off()
        {
            HasNoAds = false;
        }

        public void Toggle()
        {
            HasNoAds = !HasNoAds;
        }

        public bool HasNoAds { get; set; }

        #endregion
    }
}
