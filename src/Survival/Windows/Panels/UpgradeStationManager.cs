/*
 * Shows the upgrade screen for the station captured on Attach. It lists the current and next
 * level, the description, the cost and the time bonus before and after. An upgrade sends the cost
 * through the item purchase signal, and its callback takes the items, raises the level, resets
 * "ProcessCount" and reports the new level to analytics. It then goes back and opens the craft
 * window for "StationUpgradable".
 */
using System.Linq;
using System.Text;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Models;
using Survival.Windows.Panels.NewStations;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using static ItemsPurchase.Signals;
using ItemsPurchase;
using Containers.Controllers;
using Survival.Views.UIPanels;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class UpgradeStationManager : ICrafting, IPanel
    {
        private readonly UIUpgradeStationPanel _view;
        private readonly StationManager _stationManager;
        private readonly Adrvertise.AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly OnBack _onBack;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly StackContainer _container;
        private readonly TryRemoveItems _removeItems;

        /// <summary>
        /// The station is set in Attach, so Attach must precede Listen and the click handlers.
        /// </summary>
        private StationInstance _instance;
        /// <summary>
        /// This is the zero-based level, clamped in Show to the last upgrade index. It selects the
        /// cost used by RemoveIngredients and OnEnoughIngredients.
        /// </summary>
        private int _currentLevel;

        public UpgradeStationManager(
            UIUpgradeStationPanel view,
            Transitions transitions,
            OnBack onBack,
            LocalizationManager localization,
            Items items,
            StackContainer container,
            StationManager stationManager,
            TryRemoveItems removeItems,
            Adrvertise.AnalyticsRaft analyticsRaft
        )
        {
            _view = view;
            _stationManager = stationManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _onBack = onBack;
            _localization = localization;
            _items = items;
            _container = container;
            _removeItems = removeItems;
            
            Debug.Log("Survival.Windows.Panels----StationUpgradableManager========>  "+_view.name);
        }

        public string Uid => "UprgadeStation";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnBack, OnUpgrade);
            Show();
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void Show()
        {
            Debug.Log("Survival.Windows.Panels----StationUpgradableManager========>  "+_view.name);

            string name = _localization.Get(_instance.Name + ".Name");
            _currentLevel = (int) _instance.Data.First(d => d.Key.Equals("Level")).Value;
            // At or past the top level, the last upgrade entry is shown and charged again instead
            // of reading past the array. With 3 upgrades, a stored level of 5 becomes index 2.
            if (_currentLevel >= _instance.Upgrades.Length)
            {
                _currentLevel = _instance.Upgrades.Length - 1;
            }

            string beforeLevel = string.Format(_localization.Get("Crafting.Level"), (_currentLevel + 1));
            // The next level is shown two above the zero-based index. At index 1, the labels read
            // level 2 and level 3.
            string afterLevel = string.Format(_localization.Get("Crafting.Level"), (_currentLevel + 2));
            string description = _localization.Get($"{_instance.Name}.Description");
            string icon = _items.Get(_instance.Name).Icon;
            Ingredient[] ingredients = _instance.Upgrades[_currentLevel].Ingredients;

            // Level 0 has no previous upgrade, so its bonus is 0. Otherwise, the before bonus is
            // the TimeCoef of the upgrade below the current index, and the after bonus is the
            // TimeCoef at the current index.
            var bonusBefore = new Bonus(_localization.Get("Stations.Bonus"), _currentLevel == 0 ? 0 : GetTimeBonus(_currentLevel - 1));
            var bonusAfter = new Bonus(_localization.Get("Stations.Bonus"), GetTimeBonus(_currentLevel));
            Bonus[] bonuses = { bonusBefore, bonusAfter };

            _view.Show(name, beforeLevel, description, icon, ingredients, _container);
            _view.ShowBonuses(beforeLevel, afterLevel, bonuses);
        }

        private BonusData GetBonus(int level)
        {
            // This takes the last recipe whose Level equals level + 1, and formats the amount of
            // its first result with its duration.
            StationRecipe recipe = _instance.Recipes.LastOrDefault(r => r.Level == level + 1);
            if (recipe != null)
            {
                string count = recipe.Result[0].Amount.ToString();
                string text = FromSecondToText(recipe.Duration);
                return new BonusData()
                {
                    Count = count,
                    Text = text
                };
            }

            return GetBonus(level - 1);
        }

        private int GetTimeBonus(int level)
        {
            return _instance.Upgrades[level].TimeCoef;
        }

        /// <summary>
        /// Breaks seconds into days, hours, minutes and seconds, and skips any unit that is zero.
        /// For example, 90061 gives " 1 D 1 H 1 M 1 S" with localized unit labels. An input of 0
        /// yields only the "Time.For" text.
        /// </summary>
        private string FromSecondToText(int seconds)
        {
            var text = new StringBuilder();
            text.Append(_localization.Get("Time.For"));

            int day = seconds / 86400;
            if (day > 0)
            {
                text.AppendFormat(" {0} {1}", day, _localization.Get("Time.D"));
                seconds -= day * 86400;
            }

            int hour = seconds / 3600;
            if (hour > 0)
            {
                text.AppendFormat(" {0} {1}", hour, _localization.Get("Time.H"));
                seconds -= hour * 3600;
            }

            int minute = seconds / 60;
            if (minute > 0)
            {
                text.AppendFormat(" {0} {1}", minute, _localization.Get("Time.M"));
                seconds -= minute * 60;
            }

            if (seconds > 0)
            {
                text.AppendFormat(" {0} {1}", seconds, _localization.Get("Time.S"));
            }

            return text.ToString();
        }

        /// <summary>
        /// The back signal fires before the craft window opens for the "StationUpgradable" station.
        /// </summary>
        private void OnBack()
        {
            _onBack.Fire();
            _transitions.Craft.Fire(new CraftUpgradableManager.Data()
            {
                StationUid = "StationUpgradable",
            });
        }

        /// <summary>
        /// The upgrade button only starts the purchase flow. The items are taken only when
        /// OnEnoughIngredients is called back.
        /// </summary>
        private void OnUpgrade()
        {
            RemoveIngredients();
        }

        private void RemoveIngredients()
        {
            var data = new ItemsPurchaseManager.IngredientData()
            {
                Ingredients = _instance.Upgrades[_currentLevel].Ingredients,
                OnEnough = OnEnoughIngredients,
                Placement = $"buy.ingridients.upgrade"
            };
            _removeItems.Fire(data);
        }

        private void OnEnoughIngredients()
        {
            // Here the items are removed without a second count check, on the word of the purchase
            // flow.
            foreach (Ingredient ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }

            LevelUp();
            OnBack();
        }

        private void LevelUp()
        {
            // The level is raised in the station's data, and the station's "ProcessCount" entry is
            // reset to 0.
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;

            _instance.Data.First(d => d.Key.Equals("ProcessCount")).Value = 0;
            long stationUpgradableLevel = _instance.Data.First(d => d.Key.Equals("Level")).Value;
            // Analytics receives the level one-based. After a rise to stored level 2, it reports
            // 3.
            _analyticsRaft.OnBuildingUpgrade(_instance.Name, (int) stationUpgradableLevel + 1);
        }

        /// <summary>
        /// This holds the signals that open the craft window and the alert popup.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
            public readonly OpenSignal<AlertPopupManager, string> Alert;

            public Transitions(WindowsController window)
            {
                Craft = window.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
                Alert = window.Window<AlertPopupManager, string>();
            }
        }

        /// <summary>
        /// This holds the text pair that GetBonus builds from a recipe: the result amount and the
        /// duration text.
        /// </summary>
        private class BonusData
        {
            public string Count;
            public string Text;
        }
    }
}
