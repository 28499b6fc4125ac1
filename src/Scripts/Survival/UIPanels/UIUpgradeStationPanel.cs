/*
 * Upgrade station panel. Show writes the name, fills both description panels with the same level,
 * icon and text, and lays out ingredient slots against what a container holds. ShowPowerUps and
 * HidePowerUps then switch which description is visible: the first appears together with the
 * power-up status panel, and the second appears alone. Listen and Unlisten manage the back and
 * upgrade buttons, and Unlisten also passes on to the base panel.
 */
using Acme.Gui.Abstractions;
using Acme.Helpers;
using Containers.Controllers;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels.NewStations;
using System;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIPanels
{
    public class UIUpgradeStationPanel : AbstractPanel
    {

        [SerializeField] private Text _name;
        [SerializeField] private DescriptionPanel _description1;
        [SerializeField] private DescriptionPanel _description2;
        [SerializeField] private UIUpgradableResultSlot[] _slots;
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISimpleButton _upgrade;
        [SerializeField] private BonusesPanel _bonuses;
        [SerializeField] private PowerUpsStatusPanel _powerUps;
        [SerializeField] private BonusesPanelLight _bonusesLight;

        public void Listen(Action onBack, Action onUpgrade)
        {
            _back.Listen(onBack);
            _upgrade.Listen(onUpgrade);
        }

        public override void Unlisten()
        {
            _back.Unlisten();
            _upgrade.Unlisten();
            base.Unlisten();
        }

        /// <summary>
        /// Both description panels get the same data, so whichever one the power-up toggle leaves
        /// active already shows the current station.
        /// </summary>
        public void Show(string name, string level, string description, string icon, Ingredient[] ingredients,
            StackContainer container)
        {
            _name.text = name;
            _description1.Set(level, icon, description);
            _description2.Set(level, icon, description);
            SetPanel(ingredients, container);
        }

        /// <summary>
        /// Sends the before and after level labels and the bonus list to the light bonuses panel
        /// only.
        /// </summary>
        public void ShowBonuses(string levelBefore, string levelAfter, Bonus[] bonuses)
        {
            _bonusesLight.Set(levelBefore,levelAfter, bonuses);
        }
        /// <summary>
        /// A null array resets the full bonuses panel instead of being passed on to SetBonuses.
        /// </summary>
        private void SetBonuses(Bonus[] bonuses)
        {
            if (bonuses == null)
                _bonuses.Reset();
            else
                _bonuses.SetBonuses(bonuses);
        }

        public void HidePowerUps()
        {
            _powerUps.Deactivate();
            _description1.Deactivate();
            _description2.Activate();
            
        }
        /// <summary>
        /// Initialize is called twice on the power-up panel, first with the bonus texts and the
        /// level, then with the icon, a false flag and the before and after texts.
        /// </summary>
        public void ShowPowerUps(int level, string bonusBefore,string bonusAfter ,string icon, string textBefore, string textAfter)
        {
            _powerUps.Activate();
            _powerUps.Initialize(bonusBefore, bonusAfter,level);
            _powerUps.Initialize(icon, false, textBefore, textAfter);
            _description1.Activate();
            _description2.Deactivate();
        }

        /// <summary>
        /// Every slot is hidden first, so slots left over from an earlier, longer ingredient list
        /// are not left showing. Slot i then shows ingredient i with its required amount and the
        /// count the container holds of that thing. With 4 slots and 3 ingredients, slot 3 stays
        /// hidden. The ingredient array must not be longer than _slots, or the indexing throws
        /// IndexOutOfRangeException.
        /// </summary>
        private void SetPanel(Ingredient[] ingredients, StackContainer container)
        {
            var length = _slots.Length;
            for (int i = 0; i < length; i++)
                _slots[i].Deactivate();
            length = ingredients.Length;
            for (int i = 0; i < length; i++)
            {
                _slots[i].Activate();
                var has = container.Count(ingredients[i].Thing);
                var required = ingredients[i].Amount;
                _slots[i].Set(ingredients[i].Item, required, false, has);
            }
        }
    }
}
