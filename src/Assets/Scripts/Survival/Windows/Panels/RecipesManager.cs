/*
 * Shows the visible recipes, sorted by Order, in the recipe panel and reports a tapped recipe
 * through the select signal unless crafting is running. The recipe list is fixed at construction.
 * FocusOnRecipie stores a pending index that the next Listen scrolls to once and then clears.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Interfaces;
using Observer;
using Observer.Interfaces;
using Survival.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using Things.Models;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class RecipesManager : ICrafting, IPanel
    {
        private readonly UIRecipesPanel _view;
        private readonly RecipeSelect _onSelect;
        private readonly ObserverManager _observerManager;
        private readonly List<Recipe> _recipes;

        private IObserverLite<bool> _isCrafting;

        private int _index = -1;

        public RecipesManager(UIRecipesPanel view, Items items, RecipeSelect onSelect, ObserverManager observerManager)
        {
            _onSelect = onSelect;
            _observerManager = observerManager;
            _view = view;
            // Filtered and sorted once, so the slot indices from the view are positions in this
            // list.
            _recipes = items.Recipes.Where(r => r.IsVisible).OrderBy(r => r.Order).ToList();
            // IsCrafting is a shared observer; OnSlot reads its current value on each tap.
            _isCrafting   = _observerManager.GetObserver<bool>("IsCrafting");
            
            Debug.Log("Survival.Windows.Panels----RecipesManager=======>  " + _view.name);
        }

        public string Uid
        {
            get { return "Recipes"; }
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
            _view.Listen(OnSlot);
            _view.SetRecipes(_recipes);
            _view.Deselect();
            
            // Focus applies to one Listen only; resetting to -1 stops later openings from jumping
            // to the same recipe.
            if (_index != -1)
            {
                _view.FocusElement(_index);
                _index = -1;
            }

        }

        public void Unlisten()
        {
            _view.Unlisten();
        }

        private void OnSlot(int index)
        {
            // Taps are ignored while crafting is running, so the selection can't change then.
            if (_isCrafting.Value)
                return;
            
            _view.Select(index);
            _onSelect.Fire(_recipes[index]);
        }

        /// <summary>
        /// A null or empty value clears the pending focus; an unknown uid makes FindIndex return
        /// -1, which Listen also treats as no focus.
        /// </summary>
        public void FocusOnRecipie(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                _index = -1;
                return;
            }
            
            _index = _recipes.FindIndex(f => f.Uid == value);
        }
    }
}
