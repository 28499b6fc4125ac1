/*
 * Fills a compact upgrade summary with the before and after level labels and the bonus list, which
 * BonusesPanel writes after blanking its slots.
 */
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Windows.Panels.NewStations
{
    public class BonusesPanelLight : MonoBehaviour
    {
        [SerializeField] private Text _levelBefore;
        [SerializeField] private Text _levelAfter;
        [SerializeField] private BonusesPanel _bonuses;

        public void Set(string levelBefore, string levelAfter, Bonus[] bonues)
        {
            _levelBefore.text = levelBefore;
            _levelAfter.text = levelAfter;
            _bonuses.SetBonuses(bonues);
        }
    }
}
