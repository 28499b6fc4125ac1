/*
 * Drives the storage panel for the current station, which is captured when the panel is attached.
 * Show reads the station's "Level" entry and maps the station name to a player status. It then
 * fills the view with the status value and, below the top level, the upgrade preview and
 * ingredient list. An upgrade click sends the next level's ingredients through the item purchase
 * signal. Its OnEnough callback checks the container again, removes the items, raises the level,
 * applies the new regeneration or the higher limit, and redraws the panel.
 */
using System.Linq;
using Survival.Controllers;
using Survival.Models;
using Survival.Scales;
using Survival.Scales.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using ItemsPurchase;
using static ItemsPurchase.Signals;
using Containers.Controllers;
using Survival.Views.UIPanels;
using Statistics.Signals;
using Things.Models;
using UnityEngine;
using Zenject;

namespace Survival.Windows.Panels
{
    public class StatusStorageManager : IBackpack, IPanel
    {
        private readonly UIStatusStoragePanel _view;
        private readonly StationManager _stationManager;
        private readonly HealthRegenerationSettings _healthRegenerationSettings;
        private readonly DefaultNamespace.AdvertiseShow _advertise;
        private readonly Acme.Analytics.AnalyticsManager _analytics;
        private readonly TryRemoveItems _removeItems;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly Transitions _transitions;
        private readonly LocalizationManager _localization;
        private readonly Items _items;
        private readonly StackContainer _container;
        private readonly PlayerStatus _playerStatus;
        private readonly ICharacteristicManager _characteristicsManager;
        

        /// <summary>
        /// The station is taken from StationManager.Current in Attach, so Attach must run before
        /// Listen, Show or any upgrade callback.
        /// </summary>
        private StationInstance _instance;
        /// <summary>
        /// This is the zero-based level read from the station's "Level" entry.
        /// Upgrades[_currentLevel] is the cost of the next step.
        /// </summary>
        private int _currentLevel;
        /// <summary>
        /// This holds the name of the player status for the station: "Hunger", "Thirst" or
        /// "Health". It is set in Show and read by LevelUp.
        /// </summary>
        private string _currentStatus;

        public StatusStorageManager(
            UIStatusStoragePanel view,
            Transitions transitions,
            LocalizationManager localization,
            Items items,
            StackContainer container,
            PlayerStatus playerStatus,
            StationManager stationManager,
            HealthRegenerationSettings healthRegenerationSettings,
            DefaultNamespace.AdvertiseShow advertise,
            Acme.Analytics.AnalyticsManager analytics,
            TryRemoveItems removeItems,
            StatisticsAdd statisticsAdd,
            ICharacteristicManager characteristicsManager)
        {
            _view = view;
            _stationManager = stationManager;
            _healthRegenerationSettings = healthRegenerationSettings;
            _advertise = advertise;
            _analytics = analytics;
            _removeItems = removeItems;
            _statisticsAdd = statisticsAdd;
            _transitions = transitions;
            _localization = localization;
            _items = items;
            _container = container;
            _playerStatus = playerStatus;
            _characteristicsManager = characteristicsManager;
            
            Debug.Log("Survival.Windows.Panels----StatusStorageManager========>  "+_view.name);
        }

        public string Uid => "StatusStorage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // Capturing Current here fixes the station for this panel until the next Attach.
            _instance = _stationManager.Current;
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _view.Listen(OnUpgrade,OnVideoHealth);
            // The view is filled right after its handlers are registered, so each Listen redraws
            // the panel from the current data.
            Show();
        }

        private void OnVideoHealth()
        {
        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void Show()
        {
            Debug.Log("Survival.Windows.Panels----StatusStorageManager========>  "+_view.name);
            // First throws InvalidOperationException if the station has no "Level" entry. The
            // stored value is cast to int.
            _currentLevel = (int) _instance.Data.First(d => d.Key.Equals("Level")).Value;
            string name = _localization.Get(_instance.Name + ".Name").ToUpper();
            // The level is shown one-based, so stored level 0 appears as level 1.
            string level = string.Format(_localization.Get("Crafting.Level"), (_currentLevel + 1));
            string description = _localization.Get(_instance.Name + ".Description");
            string icon = _items.Get(_instance.Name).Icon;
            _view.Show(name, level, description, icon);

            // For a station name outside these three cases, _currentStatus keeps its previous
            // value and the icon stays the station's own icon.
            switch (_instance.Name)
            {
                case "FoodStorage":
                    _currentStatus = "Hunger";
                    icon = "canned";
                    break;
                case "WaterStorage":
                    _currentStatus = "Thirst";
                    icon = "bottle_02";
                    break;
                case "Canopy":
                    _currentStatus = "Health";
                    icon = "heart_icon_01";
                    break;
            }

            string statusText = _localization.Get("StatusStorage." + _currentStatus);
            IStatus status = _playerStatus.GetStatus(_currentStatus);
            // For a status with value 40 and maximum 100, the label reads "40/100".
            string statusCount = $"{status.Value}/{status.Maximum}";
            float health = _playerStatus.Health.Value;
            // This gives a health fraction. For example, 60 of 100 gives 0.6.
            health /= _playerStatus.Health.Maximum;

            if (_view == null)
            {
                return;
            }

            // The last flag is true only for the Canopy when health is below 75% and regeneration
            // is above zero. For example, 60/100 with Regenerate 2 gives true, and 80/100 gives
            // false.
            _view.SetStatusInfo(statusCount, icon, statusText, _instance.Name == "Canopy" && health < 0.75f && _playerStatus.Health.Regenerate > 0);

            // Once the level reaches the number of upgrades, the station is at its top level, so
            // the upgrade preview and the ingredient panel are hidden.
            if (_currentLevel >= _instance.Upgrades.Length)
            {
                _view.HidePowerUps();
                _view.HidePanel();
                return;
            }

            string labelText;
            string value;
            string valueAfter;

            // The Canopy previews regeneration at the current and next level. Other stations
            // preview the status maximum and that maximum plus 20, which matches the +20 limit
            // that LevelUp applies.
            if (_instance.Name == "Canopy")
            {
                labelText = _localization.Get("Time.For");
                value = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel).ToString();
                valueAfter = _healthRegenerationSettings.GetAmountRegeneration(_currentLevel + 1).ToString();
            }
            else
            {
                labelText = _localization.Get("Status.Max");
                value = status.Maximum.ToString();
                // For example, a maximum of 100 is shown as going from "100" to "120".
                valueAfter = (status.Maximum + 20).ToString();
            }

            Ingredient[] ingredients = _instance.Upgrades[_currentLevel].Ingredients;


            // The level shown is current + 1, and the last argument tells the view that it is
            // previewing regeneration rather than a limit.
            _view.ShowPowerUps(_currentLevel + 1, value, valueAfter, icon, labelText, _instance.Name == "Canopy");
            _view.ShowPanel(ingredients, _container);
        }

        private void OnUpgrade()
        {
            // The purchase request carries the cost of the next level and calls back OnEnough. The
            // placement string names the station, for example "buy.ingridients.upgrade.Canopy".
            var data = new ItemsPurchaseManager.IngredientData()
            {
                Ingredients = _instance.Upgrades[_currentLevel].Ingredients,
                OnEnough = OnEnough,
                Placement = $"buy.ingridients.upgrade.{_instance.Name}"
            };
            _removeItems.Fire(data);
        }

        private void OnEnough()
        {
            // The container is checked again here, so the callback never removes items the player
            // does not hold.
            if (IsEnoughIngredients())
            {
                RemoveIngredients();
                // Removal runs before LevelUp, which matters because both use _currentLevel, and
                // Show re-reads it afterward.
                LevelUp();
                Show();
            }
            else
            {
                // When anything is short, an alert window opens with the "NotEnoughProducts" key,
                // and the level stays the same.
                _transitions.Alert.Fire("NotEnoughProducts");
            }
        }

        private bool IsEnoughIngredients()
        {
            var enough = true;
            foreach (Ingredient ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                // This stops at the first ingredient whose stored count is below the required
                // amount. An empty ingredient list counts as enough.
                if (_container.Count(ingredient.Thing) < ingredient.Amount)
                {
                    enough = false;
                    break;
                }
            }

            return enough;
        }

        private void RemoveIngredients()
        {
            foreach (Ingredient ingredient in _instance.Upgrades[_currentLevel].Ingredients)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }
        }

        private void LevelUp()
        {
            // The level is raised in the station's own data, and the new value is then read back
            // as current.
            _instance.Data.First(d => d.Key.Equals("Level")).Value++;
            int current = (int) _instance.Data.First(d => d.Key.Equals("Level")).Value;

            if (_currentStatus == "Health")
            {
                // The regeneration amount is looked up for the new level. For example, going from
                // level 0 to 1 applies GetAmountRegeneration(1).
                _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(current);
            }
            else
            {
                // A maxLimit change of 20 is applied to the status named by _currentStatus through
                // the characteristics manager.
                var data = new ChangesData(global::Survival.Scales.DataBase.EffectType.maxLimit, 20, 0, string.Empty);
                _characteristicsManager.Change(_currentStatus, data);
            }
        }

        private void OnVideoHealthCompleted()
        {
        }


        /// <summary>
        /// This holds the signal that opens the alert popup with a localization key.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
            }
        }
    }
}
