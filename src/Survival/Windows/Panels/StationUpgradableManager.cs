/*
 * Runs the panel of one upgradable station. Attach binds it to the station that StationManager
 * reports as current and wraps that station in StationSlots, so Attach has to come before Listen.
 * Listen wires the view's buttons and the recipe-select signal, and Step redraws the slots once a
 * second of real time. A dish goes from OnRecipeSelect to OnCook, which checks the recipe, a free
 * slot and the process limit, then through the item-removal signal to Cook, which takes the
 * ingredients, starts the slot timer and counts the dish towards the level. Collecting, hastening
 * and buying slots all go through StationSlots and then redraw the view.
 */
using System;
using System.Linq;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Advertising.Enums;
using Containers.Controllers;
using DefaultNamespace;
using Dublons.Signals;
using ItemsPurchase;
using Spreadsheets.Stepables;
using Statistics.Signals;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIPanels;
using Survival.Windows.Panels.NewStations;
using UnityEngine;
using static ItemsPurchase.Signals;

namespace Survival.Windows.Panels
{
    // An upgradable station (a panel of the CraftUpgradableManager window, beside its recipes): a recipe picked in
    // the list is cooked from the inventory in a free slot, faster by the bonus of the station's level; every dish
    // counts towards the next level, whose upgrade window opens once enough are done. Slots are bought for dublons
    // (the first one for a video), a dish is hastened for a video, and premium recipes need the subscription.
    // The Radar's recipes are regions ("Radar.<region>"): one started is in progress, its result taken closes the
    // station and opens the region on the map.
    public class StationUpgradableManager : ICrafting, IStepable
    {
        /// <summary>
        /// The windows this panel opens: the upgrade window, alert popups and the bank. Each opener
        /// is taken once from the windows controller when the panel is built.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<CraftUpgradableManager, CraftUpgradableManager.Data> Craft;
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                Craft = window.Window<CraftUpgradableManager, CraftUpgradableManager.Data>();
                Alert = window.Window<AlertPopupManager, string>();
                Bank = window.Window<BankManager, string>();
            }
        }

        /// <summary>
        /// OnUpgrade passes this as the StationUid to the CraftUpgradableManager window.
        /// </summary>
        private const string UpgradePanel = "UprgadeStation";

        private readonly UIStationUpgradablePanel _view;
        private readonly StationManager _stations;
        private readonly StackContainer _container;
        private readonly LocalizationManager _localization;
        private readonly ProcessesManager _processes;
        private readonly DublonSignals _dublons;
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly TryRemoveItems _removeItems;
        private readonly StationRecipeSelect _recipeSelect;
        private readonly StationRecipeReset _recipeReset;
        private readonly Transitions _transitions;
        private readonly RadarManager _radar;
        private readonly OnBack _onBack;

        /// <summary>
        /// Set by Attach from whatever station is current at that moment, and kept until the next
        /// Attach.
        /// </summary>
        private StationInstance _instance;
        private StationSlots _slots;
        /// <summary>
        /// The recipe picked in the list, or null. Listen and OnBack clear it, and Cook shows it
        /// again only if it is still the same recipe.
        /// </summary>
        private StationRecipe _recipe;
        /// <summary>
        /// True between Listen and Unlisten. IsPaused reports the opposite.
        /// </summary>
        private bool _listen;
        /// <summary>
        /// Real time of the last slot redraw done by Step, used to limit Step to one redraw a
        /// second.
        /// </summary>
        private float _lastTime;

        public StationUpgradableManager(UIStationUpgradablePanel view, StationManager stations, StackContainer container,
            LocalizationManager localization, ProcessesManager processes, DublonSignals dublons, AdvertiseShow advertise,
            StatisticsAdd statisticsAdd, TryRemoveItems removeItems, StationRecipeSelect recipeSelect,
            StationRecipeReset recipeReset, Transitions transitions, RadarManager radar,
            OnBack onBack)
        {
            _view = view;
            _stations = stations;
            _container = container;
            _localization = localization;
            _processes = processes;
            _dublons = dublons;
            _advertise = advertise;
            _statisticsAdd = statisticsAdd;
            _removeItems = removeItems;
            _recipeSelect = recipeSelect;
            _recipeReset = recipeReset;
            _transitions = transitions;
            _radar = radar;
            _onBack = onBack;
        }

        public string Uid => "StationUpgradable";

        public bool IsPaused => !_listen;

        /// <summary>
        /// Reads the "Level" entry of the station's data. First throws if that entry is missing.
        /// Level 0 is the first level, and LevelText shows it as 1.
        /// </summary>
        private int Level => (int)_instance.Data.First(x => x.Key == "Level").Value;

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            // The station is read only here, so showing a different current station needs a new
            // Attach.
            _instance = _stations.Current;
            _slots = new StationSlots(_instance);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            _listen = true;
            _recipe = null;
            // The bonus shown is worked out once per Listen, from the level the station has at
            // that moment.
            var bonuses = new[] { new Bonus(_localization.Get("Stations.Bonus"), TimeBonus()) };
            _view.Listen(_localization.Get(_instance.Name + ".Name"), OnCollect, OnBack, OnCook, OnBuy, OnFirstBuy,
                OnSpeedUp, OnUpgrade, OnUpgradeDisabled, LevelText(Level), OnPremium, bonuses);
            _recipeSelect.Listen(OnRecipeSelect);
            // Each Listen starts with no recipe and no premium panel, then draws the level and the
            // slots.
            _view.HidePremiumPanel();
            _view.ResetRecipe();
            RefreshLevel();
            RefreshSlots();
        }

        public void Unlisten()
        {
            _listen = false;
            // Removes the same handler that Listen added, so repeated Listen and Unlisten pairs
            // never stack handlers.
            _recipeSelect.Unlisten(OnRecipeSelect);
            _view.Unlisten();
        }

        public void Step()
        {
            // For example, with _lastTime at 10.2, a Step at 10.9 returns at once. A Step at 11.3
            // redraws and stores 11.3, so the timers change in steps of about one second.
            if (Time.realtimeSinceStartup - _lastTime < 1f)
            {
                return;
            }

            _lastTime = Time.realtimeSinceStartup;
            RefreshSlots();
        }

        private string LevelText(int level)
        {
            // The format gets level + 1, so the stored level 0 shows as level 1.
            return string.Format(_localization.Get("Crafting.Level"), level + 1);
        }

        // The percent that the station's level takes off the cooking time.
        private int TimeBonus()
        {
            // The level is capped at the number of upgrades, and Upgrades[level - 1] is the
            // upgrade already reached. Level 0 has no bonus. Clamping to 0..99 keeps the factor in
            // Duration between 1 and 100 percent.
            var level = Mathf.Min(Level, _instance.Upgrades.Length);
            return level == 0 ? 0 : Mathf.Clamp(_instance.Upgrades[level - 1].TimeCoef, 0, 99);
        }

        private int Duration(StationRecipe recipe)
        {
            // Worked example: a Duration of 120 with a bonus of 25 gives 120 * 75 / 100 = 90. The
            // integer division rounds down, and Max keeps the result at least 1, so a Duration of
            // 1 with a bonus of 50 gives 1, not 0.
            return Mathf.Max(1, recipe.Duration * (100 - TimeBonus()) / 100);
        }

        private void RefreshLevel()
        {
            var level = Level;
            // At or past the last upgrade the view shows the max level, and no progress is
            // computed.
            if (level >= _instance.Upgrades.Length)
            {
                _view.SetMaxLevel();
                return;
            }

            // ProcessCount is the number of dishes started, raised by Cook. The goal comes from
            // the next upgrade, Upgrades[level], and is at least 1, so the division never divides
            // by zero. For example, 3 done of 10 needed gives 0.3. The ratio is not capped at 1.
            var done = _instance.Data.First(x => x.Key == "ProcessCount").Value;
            var needed = Mathf.Max(1, _instance.Upgrades[level].ProcessCount);
            _view.SetLevel(LevelText(level), LevelText(level + 1));
            _view.SetProgress(done / (float)needed);
        }

        private void RefreshSlots()
        {
            // The "Take" label is looked up once and used for every slot.
            var take = _localization.Get("Buttons", "Take");
            for (var i = 0; i < _slots.Count; i++)
            {
                var state = _slots.State(i);
                var cell = _slots.Output(i);
                // A slot whose Cell is -1 does not exist at this level and is hidden. Slots that
                // are for sale stay visible in the Locked state.
                _view.ActivateSlot(i, _slots.Cell(i) != -1);
                _view.RefreshSlot(i, state);
                // A locked slot never shows an item, even if its output cell holds one.
                if (cell.Thing != null && state != StationSlots.Locked)
                {
                    _view.SetItem(i, cell.Thing, cell.Quantity, take);
                }
                else
                {
                    _view.ResetItem(i);
                }

                // Only a dish in progress gets a timer, shown in whole seconds.
                if (state == StationSlots.InProgress)
                {
                    _view.SetTimer(i, (int)_slots.Remaining(i));
                }

                _view.SetBlink(i, state == StationSlots.Ready);
            }

            // The price shown is that of the first slot for sale. IsFirstBuy tells the view
            // whether that slot is bought for a video instead.
            if (_slots.FirstForSale(out var cost) != -1)
            {
                _view.SetCostBuyCells(cost, _slots.IsFirstBuy());
            }
        }


        /// <summary>
        /// _recipe is stored before the premium check. Without the subscription, a premium recipe
        /// shows the premium panel instead of its ingredients.
        /// </summary>
        private void OnRecipeSelect(StationRecipe recipe)
        {
            _recipe = recipe;
            var item = recipe.Result[0].Item;
            if (recipe.RecipeType == StationRecipe.Type.Premium && !SubscriptionManager.IsPremium)
            {
                _view.ShowPremiumPanel(_localization.Get(item.Uid.Uid, "Name"), item.Icon,
                    _localization.Get("Stations", "Premium.Description"));
                return;
            }

            _view.HidePremiumPanel();
            // The duration shown already includes the level bonus, and the inventory is passed so
            // the view can show how many of each ingredient the player has.
            _view.SetRecipe(recipe, _container, _localization.Get("Buttons", "Cook"), Duration(recipe), null);
        }

        private void OnBack()
        {
            _recipe = null;
            _view.HidePremiumPanel();
            _view.ResetRecipe();
            // Tells the recipe list to drop its selection as well.
            _recipeReset.Fire();
        }

        /// <summary>
        /// The checks run in this order: a recipe is picked, then a slot is empty (otherwise the
        /// view offers to open a new slot), then the process limit is not reached. After that, the
        /// ingredients go to the TryRemoveItems signal, which calls Cook through OnEnough.
        /// </summary>
        private void OnCook()
        {
            // The recipe is captured here, so Cook gets the one that was selected when the button
            // was pressed, even if the selection changes before OnEnough runs.
            var recipe = _recipe;
            if (recipe == null)
            {
                return;
            }

            if (_slots.FirstEmpty() == -1)
            {
                _view.ShowOpenNewSlot();
                return;
            }

            if (_processes.IsLimit())
            {
                _processes.ShowNeedMore();
                return;
            }

            _removeItems.Fire(new ItemsPurchaseManager.IngredientData
            {
                Ingredients = recipe.Consume,
                OnEnough = () => Cook(recipe),
                Placement = "buy.ingridients.station"
            });
        }

        private void Cook(StationRecipe recipe)
        {
            // The free slot and the process limit are checked again because Cook runs from the
            // OnEnough callback. If StartProcess fails, nothing is taken from the inventory.
            var slot = _slots.FirstEmpty();
            var duration = Duration(recipe);
            if (slot == -1 || !_processes.StartProcess(duration))
            {
                return;
            }

            // Ingredients are removed only after both a slot and a process have been secured.
            foreach (var ingredient in recipe.Consume)
            {
                _container.Remove(ingredient.Thing, ingredient.Amount);
            }

            _slots.Start(slot, recipe, duration);
            // For the Radar, the dish's result is a region, which is marked as in progress on the
            // map.
            if (_instance.Name == "Radar")
            {
                _radar.SetRegionInProgress(recipe.Result[0].Thing.Uid);
            }

            // Counts the dish towards the next level, then redraws the progress bar and the slots.
            _instance.Data.First(x => x.Key == "ProcessCount").Value++;
            RefreshLevel();
            RefreshSlots();
            // Showing the recipe again updates its ingredient counts after the removal, but only
            // if the player has not picked another recipe meanwhile.
            if (_recipe == recipe)
            {
                OnRecipeSelect(recipe);
            }
        }

        /// <summary>
        /// A ready Radar dish never goes to the inventory. The slot is cleared, the panel closes
        /// through OnBack, and then the region opens on the map.
        /// </summary>
        private void OnCollect(int index)
        {
            if (_instance.Name == "Radar" && _slots.State(index) == StationSlots.Ready)
            {
                var region = _slots.Output(index).Thing.Uid.Uid;
                _slots.Clear(index);
                _onBack.Fire();
                _radar.SetRegionOpen(region);
                return;
            }

            // Collect returns false when the dish is not ready or the inventory has no room; in
            // the second case it also shows an alert. Either way there is nothing to redraw.
            if (!_slots.Collect(index, _container, _statisticsAdd, _transitions.Alert))
            {
                return;
            }

            RefreshSlots();
            // The inventory has changed, so the selected recipe is shown again with new ingredient
            // counts.
            if (_recipe != null)
            {
                OnRecipeSelect(_recipe);
            }
        }

        // A video takes the recipe's speed-up time off the dish (all of it when the recipe names none).
        private void OnSpeedUp(int index)
        {
            if (_slots.State(index) != StationSlots.InProgress)
            {
                return;
            }

            // Remaining is read inside the callback because time passes while the video plays, and
            // the dish may already be done by the time it ends.
            _advertise.ShowVideo("speedup." + _instance.Name, result =>
            {
                var remaining = _slots.Remaining(index);
                if (result != Result.Success || remaining <= 0)
                {
                    return;
                }

                var thing = _slots.Output(index).Thing;
                var recipe = _instance.Recipes.FirstOrDefault(x => thing != null && x.Result[0].Thing.Uid == thing.Uid.Uid);
                // Worked example: with 300 seconds remaining and a SpeedUpTime of 120, seconds is
                // 120. The process matched by the time 300 is removed and a new one of 180 is
                // started. With no matching recipe or a SpeedUpTime of 0, seconds is 300 and no
                // new process is started.
                var seconds = recipe != null && recipe.SpeedUpTime > 0 ? Math.Min(recipe.SpeedUpTime, remaining) : remaining;
                _processes.RemoveProcessByTime(remaining);
                if (remaining > seconds)
                {
                    _processes.StartProcess(remaining - seconds);
                }

                // Hasten moves the slot's start time back by the given seconds, so the view's
                // timer and the process agree.
                _slots.Hasten(index, seconds);
                RefreshSlots();
            });
        }

        private void OnBuy(int index)
        {
            // Buy does nothing for a slot that is not for sale. After a successful purchase,
            // RefreshSlots redraws the panel.
            _slots.Buy(index, _dublons, RefreshSlots);
        }

        private void OnFirstBuy(int index)
        {
            _slots.BuyForVideo(index, _advertise, RefreshSlots);
        }

        private void OnUpgrade()
        {
            // Opens the upgrade window for this panel's upgrade station uid.
            _transitions.Craft.Fire(new CraftUpgradableManager.Data { StationUid = UpgradePanel });
        }

        private void OnUpgradeDisabled()
        {
            // The upgrade button reports it cannot upgrade yet, so the "StationUpgrade" alert is
            // shown.
            _transitions.Alert.Fire("StationUpgrade");
        }

        private void OnPremium()
        {
            // The premium button opens the bank on its "Best" entry.
            _transitions.Bank.Fire("Best");
        }
    }
}
