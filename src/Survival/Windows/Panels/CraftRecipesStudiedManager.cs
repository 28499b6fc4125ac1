/*
 * Lists visible recipes grouped into tabs by recipe type, each group kept in the order of the
 * recipes' Order value. It tracks the current tab and selected slot. Choosing a slot highlights it
 * and, after a short delay, fires the recipe-select signal with that recipe, the signal type
 * CraftInfoManager.SetRecipe listens to. FocusOnRecipie lets other code jump to a tab or recipe by
 * uid. While the view is active, Step refreshes the list at most once per second.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using DG.Tweening;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.UIPanels;
using System;
using System.Collections.Generic;
using System.Linq;
using Things.Models;
using UnityEngine;
using UnityEngine.Playables;
using Acme.Analytics;
using InteractableInterface.Signals;
using InteractableInterface;
using Acme.Localization.Controllers;
using LoadLevelManager.Signals;

namespace Survival.Windows.Panels
{
    public class CraftRecipesStudiedManager : ICrafting, IPanel, IStepable
    {
        public string Uid { get => "CraftRecipesStudied"; }
        public const string DEFAULT_TABSWITCH = "Raft";

        private readonly UICraftRecipesStudiedPanel _view;
        private readonly RecipeSelect _onSelect;
        /// <summary>
        /// Key is the recipe type, which is also the tab name. Built once in the constructor and
        /// not changed afterwards.
        /// </summary>
        private readonly Dictionary<string, List<Recipe>> _recipes = new Dictionary<string, List<Recipe>>();
        private PlayerManager _playerManager;
        /// <summary>
        /// -1 means no slot is selected.
        /// </summary>
        private int _index = -1;
        UpdateInterfaceTree _updateInterface;
        RecipeStudyInProgress _recipeStudyInProgress;
        private CraftStudiedInfoManager _craftStudiedInfoManager;
        private float _nextTimeRefresh;
        private Save.Models.PlayerJson _player;
        private bool _isStudyInProgress = false;

        private string _type;
        UnloadLevel _unloadLevel;

        /// <summary>
        /// _type is always empty here, so the first list shown is the "Raft" group, and a visible
        /// recipe of that type must exist or the lookup throws.
        /// </summary>
        public CraftRecipesStudiedManager(UICraftRecipesStudiedPanel view, Things.Models.Items items, PlayerManager playerManager, UpdateInterfaceTree updateInterface, RecipeStudyInProgress recipeStudyInProgress, UnloadLevel unloadLevel, RecipeSelect onSelect)
        {
            _view = view;
            _onSelect = onSelect;
            _playerManager = playerManager;
            _updateInterface = updateInterface;
            _recipeStudyInProgress = recipeStudyInProgress;
            _unloadLevel = unloadLevel;

            foreach (var recipe in items.Recipes.Where(r => r.IsVisible).OrderBy(r => r.Order))
            {
                Add(recipe);
            }


            _player = _playerManager.GetPlayerJson();

            if (string.IsNullOrEmpty(_type))
            {
                _type = DEFAULT_TABSWITCH;
            }

            if(_player != null)
                _view.SetRecipes(_recipes[_type], _player);

            _recipeStudyInProgress.Listen(OnStudyInProgress);
            // Both subscriptions are removed in OnUnloadLevel.
            _unloadLevel.Listen(OnUnloadLevel);

            Debug.Log("Survival.Windows.Panels----CraftRecipesStudiedManager=======> " + _view.name);
        }

        /// <summary>
        /// Hides every tab switch, then shows only the types that have at least one recipe.
        /// </summary>
        private void SetSwitchTabsVisible()
        {
            _view.HideSwitchGroup();
            foreach (var tabs in _recipes.Keys)
                _view.SetSwitchVisible(tabs, true);
        }

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
            SetSwitchTabsVisible();
        }

        public void Detach() => _view.Detach();

        /// <summary>
        /// Re-fetches the player each time the panel is opened so the list uses current data.
        /// </summary>
        public void Listen()
        {
            _view.Listen(index => OnSlot(index, false), OnSwitch);

            _player = _playerManager.GetPlayerJson();
            _view.SwitchGroup(_type, false);
            _view.SetRecipes(_recipes[_type], _player);
        }

        public void Unlisten() => _view.Unlisten();

        /// <summary>
        /// Unknown types are ignored. A valid switch clears the selection.
        /// </summary>
        private void OnSwitch(string type)
        {
            if (!_recipes.ContainsKey(type)) return;

            _type = type;
            _view.SwitchGroup(_type, true);
            _view.SetRecipes(_recipes[_type], _player);
            _view.Deselect();
            _index = -1;

            _updateInterface.Fire();
        }

        private void OnUnloadLevel()
        {
            _recipeStudyInProgress.Unlisten(OnStudyInProgress);
            _unloadLevel.Unlisten(OnUnloadLevel);
        }

        private void OnStudyInProgress(bool cond)
        {
            _isStudyInProgress = cond;
        }

        /// <summary>
        /// Any old highlight is cleared first, so a negative index leaves nothing selected. The
        /// delayed call reads _type and index when it runs 0.1 seconds later, not when it is
        /// scheduled.
        /// </summary>
        private void OnSlot(int index, bool flash)
        {
            _view.Deselect();
            if (index < 0) return;
            if (flash)
                _view.SelectAndFlash(index);
            else _view.Select(index);

            if (_craftStudiedInfoManager != null) 
                _craftStudiedInfoManager.FocusOnButton(false);

            DOVirtual.DelayedCall(0.1f, () =>
            {
                _view.SwitchGroup(_type, false);
                _onSelect.Fire(_recipes[_type][index]);
                _updateInterface.Fire();
            });
        }

        /// <summary>
        /// An empty recipe uid clears the selection. Otherwise the tab holding that uid becomes
        /// current, and an unknown uid gives index -1, which OnSlot treats as no selection. The
        /// info manager is stored after OnSlot, so OnSlot still uses the one from the previous
        /// call.
        /// </summary>
        public void FocusOnRecipie(CraftingStudiedManager.CraftOpenValue value, CraftStudiedInfoManager craftStudiedInfoManager)
        {
            if (!string.IsNullOrEmpty(value.TabSwitch))
            {
                OnSwitch(value.TabSwitch);
            }
            //Найти рецепт
            if (string.IsNullOrEmpty(value.Recipe))
            {
                _view.Deselect();
                _index = -1;
            }
            else
            {
                CheckType(value.Recipe);
                _index = _recipes[_type].FindIndex(f => f.Uid == value.Recipe);
            }

            OnSlot(_index, false);
            _craftStudiedInfoManager = craftStudiedInfoManager;
        }

        /// <summary>
        /// Takes the first group containing the uid. If none matches, _type is left unchanged.
        /// </summary>
        private void CheckType(string value)
        {
            foreach (var key in _recipes)
            {
                foreach (var recipe in key.Value)
                {
                    if (recipe.Uid == value) {
                        _type = key.Key;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Stepping stops while the view is hidden in the scene hierarchy.
        /// </summary>
        public bool IsPaused => !_view.gameObject.activeInHierarchy;

        /// <summary>
        /// Recipes arrive already sorted by Order, so appending keeps each group in that order.
        /// </summary>
        private void Add(Recipe recipe)
        {
            if (_recipes.ContainsKey(recipe.Type))
                _recipes[recipe.Type].Add(recipe);
            else
                _recipes[recipe.Type] = new List<Recipe>() { recipe };
        }

        /// <summary>
        /// Throttles refreshes. For example, a refresh at time 10.3 sets the next one for 11.3, and
        /// any Step calls before then do nothing.
        /// </summary>
        public void Step()
        {
            if (Time.time >= _nextTimeRefresh)
            {
                _view.Refresh(_recipes[_type], _player);
                _nextTimeRefresh = Time.time + 1;
            }
        }
    }
}
