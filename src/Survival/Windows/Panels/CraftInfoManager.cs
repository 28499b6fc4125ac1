/*
 * Shows the details of one selected recipe, decides the state of its craft button and runs the
 * craft itself. SetRecipe is subscribed to the recipe-select signal. It stores the recipe, builds
 * the ingredient icons from current inventory counts and calls RefreshButton. OnCraft re-checks
 * the recipe, applies it to the crafting queue, puts the result on the belt, sends an analytics
 * event and redraws the recipe. The crafting flag is shared through the observer manager, and
 * while it is true, new recipe selections are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Analytics;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Construct.Controllers;
using DG.Tweening;
using Observer;
using Observer.Models;
using Save.Models;
using Statistics.Signals;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Things;
using Things.Models;
using Things.Enums;
using UnityEngine;
using Containers.Controllers;


namespace Survival.Windows.Panels
{
    public class CraftInfoManager: ICrafting, IPanel
    {
        /// <summary>
        /// Holds the window signal used to open the backpack from this panel.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BackpackManager, string> Backpack;

            public Transitions(WindowsController window)
            {
                Backpack = window.Window<BackpackManager, string>();
            }
        }


        /// <summary>
        /// Constant identifier for this panel.
        /// </summary>
        public string Uid { get => "CraftInfo"; }

        private readonly UICraftInfoPanel _panel;
        private readonly global::Things.Models.Items _db;
        private readonly CraftingQueue _queue;
        private readonly StackContainer _inventory;
        private readonly HudBeltManager _beltManager;
        private readonly ObserverManager _observerManager;
        private readonly LocalizationManager _localization;
        private readonly RecipeSelect _onSelect;
        private readonly StatisticsInc _statisticsInc;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsManager _analytics;
        private readonly Transitions _transitions;
        private readonly ItemCrafted _onItemCrafted;
        private readonly Builder _builder;

        /// <summary>
        /// Starts as true and is registered with the observer manager under "IsCrafting", so other
        /// observers see the same value.
        /// </summary>
        private readonly Observable<bool> _observerIsCrafting = new Observable<bool>("IsCrafting", true);

        private bool _isCrafting
        {
            get => _observerIsCrafting.Value;
            set => _observerIsCrafting.SetValue(value);
        }

        /// <summary>
        /// Counts successful crafts for this manager's lifetime and is sent as "count" in the
        /// analytics event.
        /// </summary>
        private int _itemBuildCount;
        /// <summary>
        /// Never changed here, so every craft uses one unit.
        /// </summary>
        private int _quantity = 1;

        private Recipe _selected;
        private PlayerJson _player;

        public CraftInfoManager(UICraftInfoPanel panel, global::Things.Models.Items db, AnalyticsManager analytics, CraftingQueue queue, StackContainer inventory, LocalizationManager localization, RecipeSelect onSelect, StatisticsInc statisticsInc, PlayerManager playerManager,
            Transitions transitions, HudBeltManager beltManager, ObserverManager observerManager, ItemCrafted onItemCrafted, Builder builder)
        {
            _analytics = analytics;
            _queue = queue;
            _inventory = inventory;
            _localization = localization;
            _onSelect = onSelect;
            _statisticsInc = statisticsInc;
            _playerManager = playerManager;

            _panel = panel;
            _db = db;
            _transitions = transitions;
            _beltManager = beltManager;

            _observerManager = observerManager;
            _observerManager.RegisterObservable(ref _observerIsCrafting);
            _onItemCrafted = onItemCrafted;
            _builder = builder;

            Debug.Log("Survival.Windows.Panels----CraftInfoManager=======> " + _panel.name);
        }

        public void Attach(Transform parent) => _panel.Attach(parent);

        public void Detach() => _panel.Detach();

        /// <summary>
        /// RefreshButton runs before the player is fetched. This is only safe because _selected was
        /// just cleared, so RefreshButton returns in its first branch without reading _player.
        /// </summary>
        public void Listen()
        {
            _panel.Listen(OnCraftStart, OnCraft, OnInventory, RefreshButton);
            _onSelect.Listen(SetRecipe);
            _onItemCrafted.Listen(OnItemCrafted);

            _panel.Deselect();
            _selected = null;
            RefreshButton();
            _player = _playerManager.GetPlayerJson();
        }

        public void Unlisten()
        {
            _panel.Unlisten();
            _onItemCrafted.Unlisten(OnItemCrafted);
            _onSelect.Unlisten(SetRecipe);
        }

        private void OnCraftStart()
        {
            _isCrafting = true;
        }

        /// <summary>
        /// Reads _selected without a null check, so a crafted-item signal must not arrive while
        /// nothing is selected.
        /// </summary>
        private void OnItemCrafted()
        {
            _beltManager.OnBelt(_selected.Result.Item);
        }

        private void OnInventory()
        {
            _transitions.Backpack.Fire("InventoryInfoNEW");
        }

        /// <summary>
        /// The checks run in priority order and stop at the first match: no selection, level too
        /// low, no inventory space, unique item already owned, and otherwise craftable if the queue
        /// can make one. For example, with player level 3 and recipe level 5, the panel shows
        /// SetLevel(6) and the space check is never reached.
        /// </summary>
        private void RefreshButton()
        {
            if(_selected == null)
            {
                _panel.SetCraft(false);
                _panel.SetLabel(false);
                return;
            }

            if(_player.Level < _selected.Level)
            {
                _panel.SetLevel(_selected.Level + 1);
                return;
            }

            if(!_inventory.IsEnoughSpace(_selected.Result.Thing, _selected.Result.Amount))
            {
                _panel.SetInventoryButton();
                return;
            }
            else if(CheckForUniqueBuildedItem() || CheckForUniqueTools())
            {
                _panel.SetCraft(false);
                _panel.SetLabel(true);
                return;
            }

            _panel.SetCraft(_queue.Check(_selected, 1));
            _panel.SetLabel(false);
        }

        /// <summary>
        /// Returns false without side effects on bad quantity, no selection or insufficient
        /// resources. In the unique case it also clears the selection and the crafting flag.
        /// </summary>
        private bool OnCraft()
        {
            Debug.Log("Survival.Windows.Panels----CraftInfoManager=======> " + _panel.name);
            if (_quantity < 1 || _selected == null || !_queue.Check(_selected, _quantity))
            {
                return false;
            }

            Debug.Log("craft");

            if (CheckForUniqueTools() || CheckForUniqueBuildedItem())
            {
                D.Log("Unique");

                _selected = null;
                _isCrafting = false;

                return false;
            }

            _queue.Apply(_selected, _quantity);

            _beltManager.OnBelt(_selected.Result.Item);

            // Incremented only after Apply, so failed or blocked attempts are not counted.
            _itemBuildCount++;

			// Ingredients with an empty uid are left out. Each remaining uid must appear only
			// once, because ToDictionary throws on a repeated key.
			var param = new Dictionary<string, object>
			{
				{"type", _selected.Kind.ToString()},
				{"item", _selected.Uid},
				{"quantity", _quantity.ToString()},
                {"ingredients", _selected.Ingredients.Where( ingredient => !string.IsNullOrEmpty(ingredient.Thing.Uid) ).ToDictionary(t => t.Thing.Uid, t => t.Amount.ToString())},
				{ "count", _itemBuildCount}
			};

			_analytics.Event("game.craft.item", param);

            _isCrafting = false;

            // Re-runs SetRecipe so the ingredient totals and button reflect the inventory after
            // the craft. This must come after the flag is cleared, because SetRecipe returns early
            // while crafting.
            SetRecipe(_selected);

            return true;
        }

        /// <summary>
        /// Applies only to items marked Single. Such an item is blocked if it is in a chest,
        /// already built, or in the inventory.
        /// </summary>
        private bool CheckForUniqueBuildedItem()
        {
            if (_selected.Result.Item.Single && _builder.IsItemInChest(_selected.Result.Thing.Uid))
                return true; // Является сокровищем, и оно лежит в шкатулке

            if (_selected.Result.Item.Single && _builder.IsItemAlreadyBuilded(_selected.Result.Thing.Uid))
                return true; // Является сокровищем, и оно уже было создано

            if (_selected.Result.Item.Single && _inventory.Contains(_selected.Result.Thing))
                return true;

            return false;
        }

        /// <summary>
        /// Any tool is blocked from crafting if one is already in the inventory or in a chest,
        /// whether or not it is marked Single.
        /// </summary>
        private bool CheckForUniqueTools()
        {
            var item = _selected.Result.Item;

            if (item.Kind == ThingClass.Tools)
                if (_inventory.Contains(_selected.Result.Thing) || _builder.IsItemInChest(_selected.Result.Thing.Uid))
                    return true;

            return false;
        }

        /// <summary>
        /// Builds one icon per ingredient slot plus one tool slot, so the array is always one
        /// longer than the ingredient list. Empty slots are added as null so the positions of later
        /// slots stay fixed.
        /// </summary>
        private void SetRecipe(Recipe recipe)
        {
            if (_isCrafting)
            {
                return;
            }

            var ingredients = new List<UICraftInfoPanel.Icon>();

            _selected = recipe;

            foreach (var ingredient in recipe.Ingredients)
            {
                if (string.IsNullOrEmpty(ingredient.Thing.Uid))
                {
                    ingredients.Add(null);
                    continue;
                }

                var item = _db.Get(ingredient.Thing);
                ingredients.Add(new UICraftInfoPanel.Icon
                {
                    Sprite = item.Icon,
                    Background = item.BackgroundIcon,
                    Name = item.Uid.Uid,
                    Require = ingredient.Amount,
                    Total = _inventory.Count(ingredient.Thing)
                });
            }

            // Only the first tool is shown, always with a requirement of 1. Without a tool a null
            // is added so the last slot is still present.
            if (recipe.Tools.Length > 0) // Если есть инструмент - точнее есть только 1 шт на крафт
            {
                var toolItem = _db.Get(recipe.Tools[0]);
                ingredients.Add(new UICraftInfoPanel.Icon
                {
                    Sprite = toolItem.Icon,
                    Background = toolItem.BackgroundIcon,
                    Name = toolItem.Uid.Uid,
                    Require = 1,
                    Total = _inventory.Count(recipe.Tools[0]) 
                }); 
            }
            else
            {
                ingredients.Add(null);
            }

            _panel.SetInfo(_localization.Get(recipe.Uid, "Name", false), _localization.Get(recipe.Uid, "Description", false), recipe.Icon, ingredients.ToArray());

            RefreshButton();
        }
    }
}
