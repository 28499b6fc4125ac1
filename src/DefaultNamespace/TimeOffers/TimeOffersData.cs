/*
 * A project asset with the list of time offers, set in the inspector; Get hands out that list
 * itself, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DefaultNamespace.TimeOffers
{
    [CreateAssetMenu(menuName = "Survival/TimeOffersData", fileName = "TimeOffersData")]
    public class TimeOffersData : ScriptableObject
    {
        [SerializeField] private List<TimeOffer> _offers = new List<TimeOffer>();

        public List<TimeOffer> Get()
        {
            return _offers;
        }
    }
}
