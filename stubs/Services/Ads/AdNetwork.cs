// Stand-in for the ad network SDK (rewarded videos, interstitials, banners) behind Advertising.AdvertiseManager and
// YAdsController: no ad is served headless. An ad is "not available" or "watched" as the setting says: default not
// available; RAFT_ADS=watched in the environment, or Answer set by a test, makes every ad count as watched.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services.Ads
{
    public enum AdAnswer
    {
        NotAvailable,
        Watched
    }

    public static class AdNetwork
    {
        public static AdAnswer Answer { get; set; } = FromEnvironment();

        // Every ad shown, as "format:placement", for tests to read.
        public static readonly List<string> Shown = new List<string>();

        public static bool IsReady(string format)
        {
            return Answer == AdAnswer.Watched;
        }

        public static void Load(string format)
        {
            Debug.Log("[Ads] load " + format + ": " + Answer);
        }

        public static bool Show(string format, string placement)
        {
            Debug.Log("[Ads] show " + format + " at " + placement + ": " + Answer);
            if (Answer != AdAnswer.Watched)
            {
                return false;
            }

            Shown.Add(format + ":" + placement);
            return true;
        }

        public static void HideBanner()
        {
            Debug.Log("[Ads] hide banner");
        }

        private static AdAnswer FromEnvironment()
        {
            string value = Environment.GetEnvironmentVariable("RAFT_ADS");
            return string.Equals(value, "watched", StringComparison.OrdinalIgnoreCase) ? AdAnswer.Watched : AdAnswer.NotAvailable;
        }
    }
}
