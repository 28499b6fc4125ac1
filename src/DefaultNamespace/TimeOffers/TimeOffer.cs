using System;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    // A shop offer that an event (a statistic) starts and that lasts Duration seconds from then.
    [Serializable]
    public class TimeOffer
    {
        public enum TimeOfferType
        {
            EveryEvent,
            OncePerLifetime
        }

        public string ShopUid;
        public string StartEvent;
        public TimeOfferType Type;
        public int Duration;
        public long ActivateTime;

        [NonSerialized]
        public Sprite Icon;

        // Seconds left, 0 once it has run out or never started.
        public long GetRemainingTime()
        {
            if (ActivateTime <= 0)
            {
                return 0;
            }

            var passed = (DateTime.Now.Ticks - ActivateTime) / TimeSpan.TicksPerSecond;
            return Math.Max(0, Duration - passed);
        }
    }
}
