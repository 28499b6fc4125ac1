/*
 * Fills the upgrade panel texts: the localized "Crafting.Level" template is formatted once with
 * currentLevel and once with currentLevel + 1, so level 3 shows 3 and 4, and the two bonus strings
 * are copied as given.
 */
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels.NewStations
{
    public class PowerUpsNetPanel : MonoBehaviour, IPowerUpPanel
    {
        [SerializeField] private Text _currentLevelText;
        [SerializeField] private Text _nextLevelText;
        [SerializeField] private Text _bonusBefore;
        [SerializeField] private Text _bonusAfter;

        /// <summary>
        /// Filled by Zenject field injection, so Initialize must run only after this object has
        /// been injected.
        /// </summary>
        [Inject] private LocalizationManager _localization;

        public void Initialize(string bonusBefore, string bonusAfter, int currentLevel)
        {
            _currentLevelText.text = string.Format(_localization.Get("Crafting.Level"), currentLevel);
            _nextLevelText.text = string.Format(_localization.Get("Crafting.Level"), currentLevel + 1);
            _bonusBefore.text = bonusBefore;
            _bonusAfter.text = bonusAfter;
        }
    }
}
