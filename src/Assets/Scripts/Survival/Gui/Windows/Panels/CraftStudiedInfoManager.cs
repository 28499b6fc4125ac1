/*
 * Drives the recipe detail panel: it shows the selected recipe, gates crafting behind a required
 * building, the player's level and a timed study, and runs the craft itself. A selected recipe
 * arrives through SetRecipe, which reads the saved player's RecipeUids and RecipeTimers lists and
 * puts the view into a locked, study, studying or craft state. Study timers are DateTime ticks;
 * long.MaxValue marks a recipe unlocked but not studied, and a tick in the past marks it studied.
 * While a study runs, Step refreshes the countdown about once a second, and a craft passes through
 * ingredient, placement or inventory signals whose callbacks finish it. Listen must run before any
 * recipe is set, because it loads the player record.
 */
using System;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Adrvertise;
using Construct.Controllers;
using Construct.Model;
using Construct.Replace.Signals;
using Containers.Controllers;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using ItemsPurchase;
using static ItemsPurchase.Signals;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.GlobalMap.MapView.MapComplex;
using Survival.Interfaces;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

namespace Survival.Windows.Panels
{
    public class CraftStudiedInfoManager : ICrafting, IPanel, IStepable
    {
        /// <summary>
        /// Holds the window-open signals this panel uses, resolved once from the windows
        /// controller: an alert popup keyed by a string, and the crafting window reopened at a
        /// given recipe.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<AlertPopupManager, string> Alert;
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>
                Crafting;

            public Transitions(WindowsController window)
            {
                Alert = window.Window<AlertPopupManager, string>();
                Crafting = window.Window<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue>();
            }
        }

        // =============================================================================================================

        private readonly Survival.Views.Panels.UICraftStudiedInfoPanel _view;
        private readonly StackContainer _container;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Survival.Signals.AddExpirience _addExpirience;
        private readonly DefaultNamespace.ModernShop.ShopInCraft.ShopInCraftManager _shopInCraftManager;
        private readonly Survival.Signals.RecipeSelect _select;
        private readonly LocalizationManager _localization;
        private readonly Survival.Signals.AddItemGroup _addItems;
        private readonly Transitions _transitions;
        private readonly Builder _builder;
        private readonly HudBeltManager _beltManager;
        private readonly PlayerManager _playerManager;
        private readonly DublonSignals _signals;
        private readonly AdvertiseShow _advertise;
        private readonly Statistics.Signals.StatisticsInc _statisticsInc;
        private readonly Things.Models.Items _items;
        private readonly Survival.Signals.RecipeStudyInProgress _studyInProgress;
        private readonly Survival.Signals.CraftBuilding _craftBuilding;
        private readonly OnBackFull _onBackFull;
        private readonly FindConstructionPlace _findConstructionPlace;
        private readonly ReplaceSignals _replaceSignals;
        private readonly TryRemoveItems _removeItems;
        private readonly MapPanelManager _mapWindowManager;
        private readonly Survival.Models.HealthRegenerationSettings _healthRegenerationSettings;
        private readonly Survival.Models.PlayerStatus _playerStatus;
        private readonly Survival.Scales.Interfaces.ICharacteristicManager _characteristicsManager;

        /// <summary>
        /// Recipe currently shown; it stays null until the first selection, which is why Refresh
        /// and SendRecipeCraftAnalytics check it.
        /// </summary>
        private Things.Models.Recipe _recipe;
        /// <summary>
        /// Saved player record fetched in Listen; its RecipeUids and RecipeTimers lists are indexed
        /// together, so an index into one is used for the other.
        /// </summary>
        private Save.Models.PlayerJson _player;

        /// <summary>
        /// True while some recipe's study timer is running; changed only through
        /// SetStudyInProgress(bool), which also fires the matching signal.
        /// </summary>
        private bool _isStudyInProgress;
        /// <summary>
        /// Index of the shown recipe in the player's lists, or -1 when the player has no entry for
        /// it.
        /// </summary>
        private int _recipeIndex;
        /// <summary>
        /// Index of the recipe being studied, which can differ from the shown one; set to -1 when
        /// no study runs.
        /// </summary>
        private int _recipeIndexInProgress;
        /// <summary>
        /// Time.time at which Step next refreshes the countdown.
        /// </summary>
        private float _nextTimeUpdate;
        /// <summary>
        /// Set when the player tried to start a second study, so ResetRecipe reopens the recipe in
        /// progress instead of clearing the view; Unlisten clears it.
        /// </summary>
        private bool _isPopup;

        public CraftStudiedInfoManager(
            Survival.Views.Panels.UICraftStudiedInfoPanel view,
            Survival.Signals.RecipeSelect select,
            LocalizationManager localization,
            Survival.Signals.AddItemGroup addItems,
            Transitions transitions,
            Builder builder,
            HudBeltManager beltManager,
            PlayerManager playerManager,
            DublonSignals signals, 
            AdvertiseShow advertise, 
            Statistics.Signals.StatisticsInc statisticsInc,
            Things.Models.Items items, 
            Survival.Signals.RecipeStudyInProgress studyInProgress, 
            StackContainer container, 
            Survival.Signals.CraftBuilding craftBuilding,
            OnBackFull onBackFull, 
            FindConstructionPlace findConstructionPlace,
            ReplaceSignals replaceSignals,
            TryRemoveItems removeItems,
            AnalyticsRaft analyticsRaft,
            Survival.Signals.AddExpirience addExpirience,
            MapPanelManager mapWindowManager,
            Survival.Models.HealthRegenerationSettings healthRegenerationSettings,
            Survival.Scales.Interfaces.ICharacteristicManager characteristicsManager,
            Survival.Models.PlayerStatus playerStatus,
            DefaultNamespace.ModernShop.ShopInCraft.ShopInCraftManager shopInCraftManager)
        {
            _view = view;
            _container = container;
            _analyticsRaft = analyticsRaft;
            _addExpirience = addExpirience;
            _shopInCraftManager = shopInCraftManager;
            _select = select;
            _localization = localization;
            _addItems = addItems;
            _transitions = transitions;
            _builder = builder;
            _beltManager = beltManager;
            _playerManager = playerManager;
            _signals = signals;
            _advertise = advertise;
            _statisticsInc = statisticsInc;
            _items = items;
            _studyInProgress = studyInProgress;
            _craftBuilding = craftBuilding;
            _onBackFull = onBackFull;
            _findConstructionPlace = findConstructionPlace;
            _replaceSignals = replaceSignals;
            _removeItems = removeItems;
            _mapWindowManager = mapWindowManager;
            _playerStatus = playerStatus;
            _characteristicsManager = characteristicsManager;
            _healthRegenerationSettings = healthRegenerationSettings;
            Debug.Log(" Survival.Windows.Panels-----CraftStudiedInfoManager   " + _view.name);
        }

        public string Uid { get; } = "CraftStudiedInfo";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            Debug.Log(" Survival.Windows.Panels-----CraftStudiedInfoManager   " + _view.name);
            _shopInCraftManager.CreateShop(_view.GetShopInCraft(Quests.EventQuestStarter.TutorialDone));
            _view.Listen(OnCraft, OnNotEnoughLevel, OnStudy, OnSpeedUpForGold, OnSpeedUpForVideo, OnStudyComplete, Refresh);
            _select.Listen(SetRecipe);
            // Loaded before ResetRecipe because CheckStudyInProgress and SetRecipe both read the
            // player's timer lists.
            _player = _playerManager.GetPlayerJson();
            ResetRecipe();
            // Schedules the first countdown refresh one second from now.
            _nextTimeUpdate = Time.time + 1;
        }

        public void Unlisten()
        {
            _view.Unlisten();
            _select.Unlisten(SetRecipe);
            _isPopup = false;
        }

        /// <summary>
        /// Step has work only while the panel is visible and a study is running.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy || !_isStudyInProgress;

        public void Step()
        {
            if (Time.time < _nextTimeUpdate) return;
            // Advances by exactly one second rather than from the current time, so after a long
            // frame several following steps each refresh until the schedule catches up.
            _nextTimeUpdate += 1;
            SetStudyInProgress();
        }

        /// <summary>
        /// Refreshes the countdown of the running study: a timer at or before now completes the
        /// study, and otherwise the view is updated only when the shown recipe is the one being
        /// studied.
        /// </summary>
        private void SetStudyInProgress()
        {
            var delta = _player.RecipeTimers[_recipeIndexInProgress] - DateTime.Now.Ticks;
            if (delta <= 0)
            {
                OnStudyComplete();
                return;
            }

            if (_recipeIndex != _recipeIndexInProgress) return;

            if (_recipe == null)
            {
                return;
            }

            // Label for the speed-up button: the recipe's SpeedUpTime formatted by
            // TimeUtil.GetHMSFromSecons, with a leading minus.
            var text = TimeUtil.GetHMSFromSecons(_recipe.SpeedUpTime);
            text = $"- {text}";

            // Ticks are 100 ns, so 10,000,000 ticks make a second; a delta of 25,000,000 ticks
            // shows as 2 seconds, and Cost.GetInt derives the gold price from that figure.
            var seconds = (int) (delta / 10000000);
            _view.SetStudyInProgress(seconds, Plugins.Extensions.Acme.Utils.Cost.GetInt(seconds), text);
        }

        /// <summary>
        /// Chooses the panel state in a fixed order: sandbox lock or missing required building,
        /// then the level lock, then a study not started or still running, and finally the craft
        /// button. Each earlier state returns before the later checks run.
        /// </summary>
        private void SetRecipe(Things.Models.Recipe recipe)
        {
            _recipe = recipe;
            // FindIndex yields -1 when the player has no entry for this recipe.
            _recipeIndex =
                _player.RecipeUids.FindIndex(r => r == _recipe.Uid);
            var name = _localization.Get(recipe.Uid, "Name");
            var description = _localization.Get(recipe.Uid, "Description");
            
            
            if (_view == null)
            {
                return;
            }

            _view.SetRecipe(name, description, recipe);
            // In sandbox only results that Builder.IsBuildInMainGame accepts can be crafted; the
            // others show the sandbox lock text.
            if (Save.SaveGameManager.SandboxEnabled)
            {
                if (!Builder.IsBuildInMainGame(_recipe.Result.Thing.Uid))
                {
                    var locked = _localization.Get("Lock.Sandbox.Building");
                    _view.SetCraft(_container, false, false);
                    _view.SetRequiredBuilding(locked);
                    return;
                }
            }
            else
            {
                var requiredBuilding = recipe.Requirement;
                // An empty Requirement means no building is needed.
                if (requiredBuilding != string.Empty)
                {
                    if (!_builder.IsItemAlreadyBuilded(requiredBuilding))
                    {
                        var text = _localization.Get("Recipe.Required") + " " +
                                   _localization.Get(requiredBuilding, "Name");
                        _view.SetCraft(_container, false, false);
                        _view.SetRequiredBuilding(text);
                        return;
                    }
                }
            }


            // Level gate: at saved Level 3 (shown as 4) a level 5 recipe is locked because 3 + 1 <
            // 5, while a level 4 recipe passes.
            if (_player.Level + 1 < recipe.Level)
            {
                // Not yet bought: the view shows the unlock price, which OnNotEnoughLevel spends.
                if (!_player.RecipeUids.Contains(recipe.Uid))
                {
                    var text = _localization.Get("RecipesStudied.Unlock.LevelRequired") + " " +
                               recipe.Level;
                    _view.SetCraft(_container, false, IsTutorialFreeBuild(_recipe.Result.Thing.Uid));
                    _view.SetNotEnoughLevel(text, recipe.UnlockCost);
                    return;
                }

                // Bought but not studied; a study time of zero starts the study at once.
                if (_player.RecipeTimers[_recipeIndex] == long.MaxValue)
                {
                    _view.SetStudy(recipe.Time);
                    if (recipe.Time == 0)
                    {
                        OnStudy();
                    }

                    return;
                }

                if (_player.RecipeTimers[_recipeIndex] > DateTime.Now.Ticks)
                {
                    SetStudyInProgress();
                    return;
                }
            }
            else
            {
                // No entry, or an entry not yet studied, means the recipe still needs study.
                if (_recipeIndex <= -1 || _player.RecipeTimers[_recipeIndex] == long.MaxValue)
                {
                    if (Save.SaveGameManager.SandboxEnabled)
                    {
                        // Sandbox sets the shared recipe's study time to zero, so the study starts
                        // immediately through OnStudy below.
                        recipe.Time = 0;
                    }

                    _view.SetStudy(recipe.Time);
                    if (recipe.Time == 0)
                    {
                        OnStudy();
                    }

                    return;
                }

                if (_player.RecipeTimers[_recipeIndex] > DateTime.Now.Ticks)
                {
                    SetStudyInProgress();
                    return;
                }
            }


            // Reaching here means the recipe is studied; alreadyHave blocks crafting a second tool
            // or single item the player already owns or has built.
            var alreadyHave = CheckForUniqueTools() || CheckForUniqueBuildedItem();
            _view.SetCraft(_container, alreadyHave, IsTutorialFreeBuild(_recipe.Result.Thing.Uid));
        }

        /// <summary>
        /// True for the tutorial station while it is not yet built, which makes the craft free:
        /// OnCraft asks for no ingredients and RemoveIngridients takes none.
        /// </summary>
        private bool IsTutorialFreeBuild(string uid)
        {
            return Quests.QuestManager.TutorialStation == uid && !_builder.IsBuild(uid, 1);
        }

        private void OnSpeedUpForVideo()
        {
            Debug.Log(" Survival.Windows.Panels-----CraftStudiedInfoManager.OnSpeedUpForVideo   " + _view.name);
        }

        /// <summary>
        /// Charges gold priced from the remaining whole seconds and hands UnlockRecipe to the spend
        /// signal as its callback; UnlockRecipe marks the study finished.
        /// </summary>
        private void OnSpeedUpForGold()
        {
            Debug.Log(" Survival.Windows.Panels-----CraftStudiedInfoManager.OnSpeedUpForGold   " + _view.name);
            var delta = _player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks;
            SendRecipeCraftAnalytics(); 
            _signals.DublonSubtract.Fire(Plugins.Extensions.Acme.Utils.Cost.GetInt(delta / 10000000), UnlockRecipe,
                null, "recipe_study_speedup");
        }

        /// <summary>
        /// Starts a craft. Outside sandbox the non-null ingredients go to TryRemoveItems, whose
        /// OnEnough callback continues the craft, while sandbox skips that check; RemoveIngridients
        /// takes the ingredients from the container only once the craft succeeds.
        /// </summary>
        private void OnCraft()
        {
            Debug.Log(" Survival.Windows.Panels-----CraftStudiedInfoManager.OnCraft   " + _view.name);
            if (Save.SaveGameManager.SandboxEnabled)
            {
                OnEnoughIngridients();
                return;
            }

            var ingredients = _recipe.Ingredients.Where(x => x.Item != null).ToArray();
            var uid = _recipe.Result.Thing.Uid;
            if (IsTutorialFreeBuild(uid))
            {
                ingredients = new Things.Models.Ingredient[0];
            }
            var data = new ItemsPurchaseManager.IngredientData
            {
                Ingredients = ingredients,
                OnEnough = OnEnoughIngridients,
                Placement = "buy.ingridients.craft"
            };
            _removeItems.Fire(data);
        }

        /// <summary>
        /// Builds the result cell and sends it either to building placement or to the belt
        /// inventory, each with callbacks that finish the craft.
        /// </summary>
        private void OnEnoughIngridients()
        {
            var cell = new Cell();
            var count = Count();
            // Only non-single Raft recipes craft in bulk: with 7 of one ingredient needing 2 and 9
            // of another needing 3, Count gives min(3, 3) = 3. Every other case, and a count of
            // zero, crafts one.
            if (_recipe.Result.Item.Single || count == 0 || _recipe.Type != "Raft") count = 1;
            if (Save.SaveGameManager.SandboxEnabled)
            {
                count = 1000;
            }
            cell.Put(_recipe.Result.Item, count);

            // Buildings go through placement: the back is reported full, a spot is searched for,
            // and the craft ends in OnBuildSucces or returns to the recipe in OnBuildCancel.
            if (cell.Thing.Kind == Things.Enums.ThingClass.Build)
            {
                _onBackFull.Fire();
                _findConstructionPlace.Fire(cell.Thing.Uid.Uid);
                _craftBuilding.Fire(cell, OnBuildSucces, OnBuildCancel, null);
                _replaceSignals.CraftBuilding.Fire();
            }
            else
            {
                // Other results are offered to the Belt container, with OnCraftSuccess as the
                // callback for when there is room.
                var data = new Survival.Controllers.InventoryObserver.Data
                {
                    Cells = new []{cell},
                    ContainerId = "Belt",
                    OnSpaceEnough = OnCraftSuccess,
                };
                _addItems.Fire(data);
            }
        }

        /// <summary>
        /// Returns how many full ingredient sets the container holds: the minimum of stock divided
        /// by amount over the ingredients that have an item, stopping early at zero. With no such
        /// ingredients it returns Int32.MaxValue.
        /// </summary>
        private int Count()
        {
            var num = Int32.MaxValue;
            foreach (var ingredient in _recipe.Ingredients)
            {
                if (ingredient.Item != null)
                {
                    var tempNum = _container.Count(ingredient.Thing)/ingredient.Amount;
                    
                    if (tempNum == 0)
                    {
                        num = tempNum;
                        break;
                    }
                    if (tempNum < num)
                    {
                        num = tempNum;
                    }
                }
            }

            return num;
        }

        /// <summary>
        /// Completes a placed building: experience, analytics, ingredient removal and the craft
        /// statistic. Outside sandbox it also shows an alert when the Radar recipe completes and
        /// IsBuild("Radar", 2) reports false.
        /// </summary>
        private void OnBuildSucces()
        {
            _addExpirience.Fire(_recipe.Exp);
            var itemName = _recipe.Result.Item.Uid.Uid;
            _analyticsRaft.OnCraftBuilding(itemName);
            

            RemoveIngridients();
            _statisticsInc.Fire("craft.item." + _recipe.Uid);
            if (!Save.SaveGameManager.SandboxEnabled)
            {
                if (_recipe.Uid == "Radar")
                {
                    if (!_builder.IsBuild("Radar", 2))
                    {
                        _transitions.Alert.Fire("BuildRadar");
                    }
                }
            }
        }

        private void CheckStatusStorage(string uid)
        {
            var data = new Survival.Scales.ChangesData(Survival.Scales.DataBase.EffectType.maxLimit, 20, 0);
            if (uid.Equals("FoodStorage"))
            {
                _characteristicsManager.Change("Hunger", data);
            }

            if (uid.Equals("WaterStorage"))
            {
                _characteristicsManager.Change("Thirst", data);
            }
            
            if (uid.Equals("Canopy"))
            {
                _playerStatus.Health.Regenerate = _healthRegenerationSettings.GetAmountRegeneration(0);
            }
        }

        /// <summary>
        /// Reopens the crafting window on this recipe when placement is abandoned.
        /// </summary>
        private void OnBuildCancel()
        {
            _transitions.Crafting
                .Fire(new CraftingStudiedManager.CraftOpenValue(_recipe.Uid));
        }

        /// <summary>
        /// Ingredients are removed only here, after the belt accepted the result; SetRecipe then
        /// re-evaluates the panel, so a single item or tool just crafted disables the button.
        /// </summary>
        private void OnCraftSuccess()
        {
            RemoveIngridients();
            _addExpirience.Fire(_recipe.Exp);
            _view.ShowHint(_recipe.Result.Amount, _recipe.Icon);
            _statisticsInc.Fire("craft.item." + _recipe.Uid);
            SetRecipe(_recipe);
            
            _beltManager.OnBelt(_recipe.Result.Item);
        }

        /// <summary>
        /// Removes each non-null ingredient's Amount from the container, except in sandbox or for
        /// the free tutorial station, which is the same test as IsTutorialFreeBuild.
        /// </summary>
        private void RemoveIngridients()
        {
            if (Save.SaveGameManager.SandboxEnabled)
            {
                return;
            }
            var uid = _recipe.Result.Thing.Uid;
            if (Quests.QuestManager.TutorialStation == uid && !_builder.IsBuild(uid, 1))
            {
                return;
            }
            foreach (var ingredient in _recipe.Ingredients)
            {
                if (ingredient.Item != null)
                {
                    _container.Remove(ingredient.Thing, ingredient.Amount);
                }
            }
        }

        /// <summary>
        /// Buys the level unlock for the recipe's UnlockCost in gold; UnlockRecipe then records the
        /// recipe as unlocked but not studied.
        /// </summary>
        private void OnNotEnoughLevel()
        {
            SendRecipeCraftAnalytics();
            _signals.DublonSubtract.Fire(_recipe.UnlockCost, UnlockRecipe,
                null, "recipe_buy");
        }

        /// <summary>
        /// Starts the study timer for the shown recipe, due Time seconds from now. Only one study
        /// runs at a time, so a second attempt raises the StudyInProgress alert instead.
        /// </summary>
        private void OnStudy()
        {
            if (_isStudyInProgress)
            {
                _transitions.Alert.Fire("StudyInProgress");
                _isPopup = true;
                return;
            }

            if (_recipeIndex == -1)
            {
                _player.RecipeUids.Add(_recipe.Uid);
                // A new recipe is added to both lists together so their indices stay aligned; a
                // Time of 60 stores now plus 600,000,000 ticks.
                _player.RecipeTimers.Add(DateTime.Now.Ticks + (_recipe.Time * 10000000L));
                _recipeIndexInProgress = _player.RecipeUids.Count - 1;
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks + (_recipe.Time * 10000000L);
                _recipeIndexInProgress = _recipeIndex;
            }

            SetStudyInProgress(true);
            // Refresh recomputes _recipeIndex, which is still -1 after an append, and shows the
            // countdown.
            Refresh();
        }

        /// <summary>
        /// Reports the shown recipe's remaining study time in whole seconds, or null when it has no
        /// entry, the player has no timers, or the timer has run out.
        /// </summary>
        public StudyTimers GetStudyTimer()
        {
            if (_recipeIndex == -1)
            {
                return null;
            }

            if (_player == null || _player.RecipeTimers == null || _player.RecipeTimers.Count < 1)
            {
                return null;
            }

            var time = (int) ((_player.RecipeTimers[_recipeIndex] - DateTime.Now.Ticks) / 10000000);
            if (time <= 0)
            {
                return null;
            }
            return new StudyTimers(_player.RecipeUids[_recipeIndex], time);
        }

        /// <summary>
        /// Pair of a recipe uid and its remaining whole seconds, returned by GetStudyTimer.
        /// </summary>
        public class StudyTimers
        {
            public string Receipt;
            public int Time;

            public StudyTimers(string receipt, int time)
            {
                Receipt = receipt;
                Time = time;
            }
        }

        private void Refresh()
        {
            if (_recipe != null)
            {
                SetRecipe(_recipe);
            }
        }

        /// <summary>
        /// The one place that changes the study flag, so the flag and the RecipeStudyInProgress
        /// signal stay in step; clearing the flag also drops the in-progress index.
        /// </summary>
        private void SetStudyInProgress(bool cond)
        {
            _isStudyInProgress = cond;
            _studyInProgress.Fire(cond);
            if (!cond)
            {
                _recipeIndexInProgress = -1;
            }
        }

        /// <summary>
        /// Runs when a timer expires; the flag is cleared before Refresh so SetRecipe shows the
        /// craft state.
        /// </summary>
        private void OnStudyComplete()
        {
            SendRecipeCraftAnalytics();
            SetStudyInProgress(false);
            Refresh();
        }
        
        private void SendRecipeCraftAnalytics()
        {
            if (_recipe != null)
            {
                _analyticsRaft.OnStudyRecipe(_recipe.Uid);
            }
        }

        /// <summary>
        /// Finds the first timer still in the future, skipping long.MaxValue entries that mean not
        /// studied, and makes it both the shown and the in-progress recipe. If none is found, the
        /// study flag is cleared.
        /// </summary>
        private void CheckStudyInProgress()
        {
            for (var i = 0; i < _player.RecipeTimers.Count; i++)
            {
                if (_player.RecipeTimers[i] > DateTime.Now.Ticks &&
                    _player.RecipeTimers[i] != long.MaxValue)
                {
                    _recipeIndex = i;
                    _recipeIndexInProgress = i;
                    SetStudyInProgress(true);
                    return;
                }
            }

            SetStudyInProgress(false);
        }

        /// <summary>
        /// Runs after a gold payment. A recipe with no entry is added as unlocked but not studied;
        /// an existing entry gets a timer of now, which counts as studied, and the running study is
        /// cleared. The player is saved before the panel is redrawn.
        /// </summary>
        private void UnlockRecipe()
        {
            if (_recipeIndex == -1)
            {
                _player.RecipeUids.Add(_recipe.Uid);
                _player.RecipeTimers.Add(long.MaxValue);
            }
            else
            {
                _player.RecipeTimers[_recipeIndex] = DateTime.Now.Ticks;
                SetStudyInProgress(false);
            }

            _playerManager.Save();

            SetRecipe(_recipe);
        }

        /// <summary>
        /// Restores the running study's recipe only when the player had tried to start another
        /// study; First throws if no recipe in Items matches the saved uid.
        /// </summary>
        private void ResetRecipe()
        {
            CheckStudyInProgress();
            if (_isStudyInProgress && _isPopup)
            {
                var uid = _player.RecipeUids[_recipeIndexInProgress];
                var recipe = _items.Recipes.First(r => r.Uid == uid);
                SetRecipe(recipe);
            }
            else
            {
                _view.ResetRecipe();
            }
        }

        /// <summary>
        /// True for a single-item result that is already in a chest, already built, or in the
        /// container.
        /// </summary>
        private bool CheckForUniqueBuildedItem()
        {
            return _recipe.Result.Item.Single &&
                   (_builder.IsItemInChest(_recipe.Result.Thing.Uid) ||
                    _builder.IsItemAlreadyBuilded(_recipe.Result.Thing.Uid) ||
                    _container.Contains(_recipe.Result.Thing));
        }

        /// <summary>
        /// True for a tool result that is already in the container or in a chest.
        /// </summary>
        private bool CheckForUniqueTools()
        {
            return _recipe.Result.Item.Kind == Things.Enums.ThingClass.Tools &&
                   (_container.Contains(_recipe.Result.Thing) || _builder.IsItemInChest(_recipe.Result.Thing.Uid));
        }

        public void FocusOnButton(bool focus)
        {
            _view.FocusOnButton(focus);
        }

        private void OnVideoShow()
        {
        }
    }
}
