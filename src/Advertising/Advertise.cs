/*
 * Wraps the static AdNetwork, naming the format by the enum member's name, such as "Video". Show
 * is synchronous: the callback runs before Show returns, with Success only when AdNetwork.Show
 * returned true. Hide acts only on the banner and does nothing for other formats.
 */
using System;
using Advertising.Enums;
using Services.Ads;

namespace Advertising
{
    // One ad format of the network: ready, preload, show, hide.
    public class Advertise
    {
        private readonly AdvertiseType _type;

        public Advertise(AdvertiseType type)
        {
            _type = type;
        }

        public bool IsReady()
        {
            return AdNetwork.IsReady(_type.ToString());
        }

        public void Preload()
        {
            AdNetwork.Load(_type.ToString());
        }

        public void Show(Action<Result> onComplete)
        {
            Show(string.Empty, onComplete);
        }

        public void Show(string placement, Action<Result> onComplete)
        {
            bool watched = AdNetwork.Show(_type.ToString(), placement);
            onComplete?.Invoke(watched ? Result.Success : Result.Failed);
        }

        public void Hide()
        {
            if (_type == AdvertiseType.Banner)
            {
                AdNetwork.HideBanner();
            }
        }
    }
}
