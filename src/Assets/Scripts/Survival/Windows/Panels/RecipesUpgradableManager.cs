/*
 * Lists a station's recipes in the upgradable recipes panel and forwards a chosen recipe through
 * the station recipe select signal. SetStation must run before Listen: it stores the station and
 * the recipe to preselect and builds the list. For the Radar station the list is narrowed to one
 * recipe per region the map reports as open to discovery. Listen passes station, list and
 * preselection to the view, then clears the preselection. The _isListen flag makes repeated Listen
 * or Unlisten calls do nothing, so the reset handler is subscribed at most once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Observer.Interfaces;
using Survival.GlobalMap;
using Survival.Interfaces;
using Survival.Models;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class RecipesUpgradableManager : ICrafting, IPanel
    {
        private readonly UIRecipesUpgradablePanel _view;

        private readonly StationRecipeSelect _onSelect;
        private readonly GlobalMapManager _mapManager;

        private readonly StationRecipeReset _recipeReset;

        private StationInstance _station;
        private List<StationRecipe> _recipes;
        private string _selectRecept;
        private bool _isListen;

        public RecipesUpgradableManager(
            UIRecipesUpgradablePanel view,
            StationRecipeSelect onSelect,
            GlobalMapManager mapManager,
            StationRecipeReset recipeReset)
        {
            _onSelect = onSelect;
            _view = view;
            _recipeReset = recipeReset;
            _mapManager = mapManager;
            
            Debug.Log("Survival.Windows.Panels----RecipesUpgradableManager=======>  " + _view.name);
        }
        
        public string Uid
        {
            get { return "RecipesUpgradable"; }
        }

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
            if (_isListen)
                return;
            
            _recipeReset.Listen(OnReset);
            _view.Listen(OnSlot, OnLowLevel);
            _view.SetRecipes(_station, _recipes, _selectRecept);
            // The preselection is used by the first Listen after SetStation only.
            _selectRecept = string.Empty;
            _view.Deselect();
            _isListen = true;
        }

        public void Unlisten()
        {
            if (!_isListen)
                return;
            
            _recipeReset.Unlisten(OnReset);
            _view.Unlisten();
            _isListen = false;
        }

        private void OnSlot(int index)
        {
            // Out-of-range indices are ignored, so no select signal fires for them.
            if (index < 0 || index >= _recipes.Count)
                return;
            
            _view.Select(index);
            _onSelect.Fire(_recipes[index]);
        }

        /// <summary>
        /// A tap on a recipe whose level is too low only shows that recipe's text and fires no
        /// selection.
        /// </summary>
        private void OnLowLevel(int index)
        {
            _view.ShowText(index);
        }

        private void OnReset()
        {
            _view.Deselect();
        }

        public void SetStation(StationInstance value, string selectRecept)
        {
            _station = value;
            _selectRecept = selectRecept;
            
            if (value.Name == "Radar")
            {
                _recipes = new List<StationRecipe>();
                
                // Regions are visited in the order the map returns them, and each takes the first
                // recipe whose first result item uid has the region number as its second dot part;
                // for region 3, a uid "a.3" matches. Regions with no matching recipe add nothing.
                List<int> availableToDiscoverRegions = _mapManager.GetAvailableToDiscoverRegions().ToList();
                foreach (int region in availableToDiscoverRegions)
                {
                    foreach (StationRecipe recipe in value.Recipes)
                    {
                        if (recipe.Result[0].Item.Uid.Uid.Split('.')[1] ==  region.ToString())
                        {
                            _recipes.Add(recipe);
                            break;
                        }
                    }
                }
            }
            else
                _recipes = value.Recipes.ToList();
        }

        public void SelectRecept(string uid)
        {
            // Matches on the first result's item uid, then selects and fires the signal like a
            // tap; unknown uids are ignored.
            int index = _recipes.FindIndex(x => x.Result[0].Item.Uid.Uid == uid);
            if (index < 0)
                return;
            
            OnSlot(index);
        }

        /// <summary>
        /// Only highlights the slot in the view; unlike the uid overload, it fires no select
        /// signal.
        /// </summary>
        public void SelectRecept(int index)
        {
            _view.SelectAndFlash(index);
        }
    }
}
