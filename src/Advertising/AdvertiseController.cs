/*
 * Keeps one Advertise per format, made with the controller, so every caller shares the same
 * instances. Get maps a type to its instance; any value other than Interstitital and Banner, Video
 * or an undefined cast alike, gets the video one.
 */
using Advertising.Enums;

namespace Advertising
{
    public class AdvertiseController
    {
        private readonly Advertise _interstitial = new Advertise(AdvertiseType.Interstitital);
        private readonly Advertise _video = new Advertise(AdvertiseType.Video);
        private readonly Advertise _banner = new Advertise(AdvertiseType.Banner);

        public Advertise Interstitial()
        {
            return _interstitial;
        }

        public Advertise Video()
        {
            return _video;
        }

        public Advertise Banner()
        {
            return _banner;
        }

        public Advertise Get(AdvertiseType type)
        {
            switch (type)
            {
                case AdvertiseType.Interstitital:
                    return _interstitial;
                case AdvertiseType.Banner:
                    return _banner;
                default:
                    return _video;
            }
        }
    }
}
