/*
 * Extends an upgradable recipe slot with study indicators, red and green markers, and dimming
 * through the inherited alpha group.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UICraftRecipeStudiedSlot : UIRecipeUpgradableSlot
    {
        [SerializeField] private Image _studying;
        [SerializeField] private Image _availableForStudy;
        [SerializeField] private GameObject _redMarker;
        [SerializeField] private GameObject _greenMarker;

        /// <summary>
        /// The available-for-study image shows only when the recipe is available and not being
        /// studied. isHide sets the group to half opacity.
        /// </summary>
        public void Set(bool isNotAvailable, bool studying, bool isHide)
        {
            _availableForStudy.gameObject.SetActive(!isNotAvailable && !studying);
            _studying.gameObject.SetActive(studying);
            _alpha.alpha = isHide ? 0.5f : 1f;
        }

        public void ShowRedMarker(bool show)
        {
            _redMarker.SetActive(show);
        }

        public void ShowGreenMarker(bool show)
        {
            _greenMarker.SetActive(show);
        }
    }
}
