/*
 * Show turns the ribbon on only for a real offer type and enables just the matching child.
 */
using UnityEngine;

namespace Acme.Market
{
    // The ribbon of a shop cell: "best seller" or "best cost".
    public class SpecialOffer : MonoBehaviour
    {
        public enum OfferType
        {
            None,
            BestSeller,
            BestCost
        }

        [SerializeField] private GameObject _bestSeller;
        [SerializeField] private GameObject _bestCost;

        public void Show(bool show, OfferType type)
        {
            // Show(true, None) hides the ribbon; Show(false, BestCost) hides it but still switches
            // the children, so BestCost shows when the ribbon is next turned on.
            gameObject.SetActive(show && type != OfferType.None);
            _bestSeller.SetActive(type == OfferType.BestSeller);
            _bestCost.SetActive(type == OfferType.BestCost);
        }
    }
}
