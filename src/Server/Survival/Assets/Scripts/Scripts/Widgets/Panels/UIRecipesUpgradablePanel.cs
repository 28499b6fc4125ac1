/*
 * Lists a station's recipes in a reusable pool of slots and decides per slot whether the station's
 * level unlocks it. Unlocked slots show the localized item name and call the select handler;
 * locked ones show the required level and call the low-level handler instead. SetRecipes also
 * finds the slot matching a requested recipe Uid and selects and flashes it, while Select keeps
 * one slot highlighted and refreshes the interactable tree. Listen should come before SetRecipes
 * because each slot keeps the handler value it was given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.Models;
using Survival.Widgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIRecipesUpgradablePanel
        : AbstractPanel
    {
        [SerializeField] private Scrollbar _scroll;
        [SerializeField] private UIRecipeUpgradableSlot _recipePrefab;
        [SerializeField] private Transform _recipesContainer;

        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _container;
        [Inject] private UpdateInterfaceTree _interactableUpdate;

        private Action<int> _onSelect;
        /// <summary>
        /// Handler for taps on slots whose recipe level is beyond the station's reach.
        /// </summary>
        private Action<int> _onLowLevel;

        int _previous = -1;
        int _indexCurrent = -1;

        readonly List<UIRecipeUpgradableSlot> _recipes = new List<UIRecipeUpgradableSlot>();
        readonly List<InteractableComponent> _interactables = new List<InteractableComponent>();

        /// <summary>
        /// Animator hash of "Show", handed to a slot's ShowText.
        /// </summary>
        private readonly int _show = Animator.StringToHash("Show");

        public void Listen(Action<int> onSelect, Action<int> onLowLevel)
        {
            _onSelect = onSelect;
            _onLowLevel = onLowLevel;
            // Clears any flash left from an earlier session.
            DeFlashAll();
        }

        public override void Unlisten()
        {
            foreach (var recipe in _recipes)
                recipe.Unlisten();

            _onSelect = null;
            _onLowLevel = null;
            _indexCurrent = -1;
        }

        public void SetRecipes(
            StationInstance instance,
            List<StationRecipe> recipes, 
            string selectRecept)
        {
            foreach (var item in _recipes)
            {
                item.gameObject.SetActive(false);
            }

            // Index of the slot whose recipe Uid equals selectRecept; stays -1 if none matches,
            // and with duplicates the last one wins.
            int j = -1;
            {
                int i = 0;

                foreach (var recipe in recipes)
                {
                    int index = i;
                    if (_recipes.Count <= index)
                    {
                        UIRecipeUpgradableSlot item = _container.InstantiatePrefab(_recipePrefab).GetComponent<UIRecipeUpgradableSlot>();
                        item.transform.SetParent(_recipesContainer, false);
                        var interactable = item.GetComponent<InteractableComponent>();
                        _interactables.Add(interactable);
                        item.Deselect();
                        _recipes.Add(item);
                    }

                    _recipes[index].gameObject.SetActive(true);
                    // A recipe unlocks when its level is at most the station's "Level" entry plus
                    // one: with station level 2, levels up to 3 are open and level 4 is locked.
                    // First throws if Data has no "Level" entry.
                    var isUnlockByLevel =
                        recipe.Level <=
                        instance.Data.First(d => d.Key.Equals("Level")).Value + 1;
                    var descriptionText = _localization.Get("Recipe.RequiredLevel") + " " + recipe.Level;

                    Action<int> onSelect = _onLowLevel;
                    string icon;
                    string recipeUid;

                    // Stations named RainCatcher take icon and Uid from the recipe's first
                    // consumed ingredient; every other station uses the first result.
                    if (instance.Name.Equals("RainCatcher"))
                    {
                        icon = recipe.Consume[0].Item.Icon;
                        recipeUid = recipe.Consume[0].Thing.Uid;
                    }
                    else
                    {
                        icon = recipe.Result[0].Item.Icon;
                        recipeUid = recipe.Result[0].Thing.Uid;
                    }
                    
                    if (isUnlockByLevel)
                    {
                        descriptionText = _localization.Get(recipeUid, "Name", false);
                        onSelect = _onSelect;
                    }

                    // Compared before the suffix is added, so selectRecept is a bare thing Uid.
                    if (recipeUid == selectRecept)
                        j = i;
                    recipeUid += "Recipe";
                    _interactables[index].SetComponentUid(recipeUid);
                    
                    // Besides text and icon, the slot gets the lock state, whether the recipe is
                    // premium, whether the player has a premium subscription, and the first result
                    // item.
                    _recipes[index].Set(descriptionText, icon, isUnlockByLevel,
                        recipe.RecipeType == StationRecipe.Type.Premium, SubscriptionManager.IsPremium, recipe.Result[0].Item);
                    _recipes[index].Listen(index, onSelect);
                    i++;
                }
            }
            _interactableUpdate.Fire();
            
            // Flashes are cleared before the match is flashed, so at most one slot flashes after a
            // rebuild.
            DeFlashAll();
            if(j != -1)
                SelectAndFlash(j);
        }

        public void Reset()
        {
            _scroll.value = 1;
            _onSelect.Invoke(_indexCurrent);
        }

        public void Select(int index)
        {
            // Out-of-range indices are ignored and the current highlight stays as it is.
            if (index < 0 || index >= _recipes.Count)
                return;
            _indexCurrent = index;
            
            if (_previous != -1)
                _recipes[_previous].Deselect();
            _recipes[index].Select();
            _previous = index;
            
            _interactableUpdate.Fire();
        }

        private void DeFlashAll()
        {
            for (var i = 0; i < _recipes.Count; i++)
            {
                if(_recipes[i]==null) continue;
                _recipes[i].Flash(false);
            }
        }

        public void SelectAndFlash(int index)
        {
            Select(index);
            _recipes[index].Flash(true);
        }

        public void Deselect()
        {
            if (_previous != -1)
            {
                _recipes[_previous].Deselect();
                _interactables[_previous].IsSelected = false;
            }
            _previous = -1;
            _scroll.value = 1;
        }

        public void ShowText(int index)
        {
            _recipes[index].ShowText(_show);
        }
    }
}
