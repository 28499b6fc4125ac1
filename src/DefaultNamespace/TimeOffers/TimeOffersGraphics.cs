/*
 * A project asset that pairs each time offer's shop uid with its icon and window, set in the
 * inspector; Get finds the pair by uid.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    // The icon and the window of each time offer, by shop uid.
    [CreateAssetMenu(menuName = "Survival/TimeOffersGraphics", fileName = "TimeOffersGraphics")]
    public class TimeOffersGraphics : ScriptableObject
    {
        [Serializable]
        public class TimeOfferGraphic
        {
            public string Uid;
            public Sprite Icon;
            public TimeOfferWindow Window;
        }

        [SerializeField] private List<TimeOfferGraphic> _graphics = new List<TimeOfferGraphic>();

        public TimeOfferGraphic Get(string uid)
        {
            // Find returns the first match, so with two entries for one uid the first one wins.
            var graphic = _graphics.Find(x => x.Uid == uid);
            if (graphic == null)
            {
                Debug.LogErrorFormat("[TimeOffersGraphics] no graphic for offer '{0}'", uid);
                // A missing uid logs an error and returns an empty graphic with null Icon and
                // Window; it is not added to the list, so every later lookup for that uid logs
                // again.
                return new TimeOfferGraphic { Uid = uid };
            }

            return graphic;
        }
    }
}
