/*
 * Shows a scrollable list of recipes as a reusable pool of slot widgets, each with an interactable
 * component tagged by its recipe's Uid. SetRecipes fills the pool and hands each slot the current
 * select callback, so Listen should run first for slot clicks to reach the handler and SetCurrent.
 * Select and Deselect track the highlighted slot by index, and FocusElement scrolls to a slot and
 * simulates a click on it one frame later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Survival.UIController;
using Survival.Widgets;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.Panels
{
    public class UIRecipesPanel
        : AbstractPanel
    {
        [SerializeField] private ScrollToObject _scrollToObject;
        [SerializeField] private Scrollbar _scroll;
        [SerializeField] private UIRecipeSlot _recipePrefab;
        [SerializeField] private Transform _recipesContainer;

        [Inject] private LocalizationManager _localization;
        [Inject] private DiContainer _container;
        [Inject] private UpdateInterfaceTree _interactableUpdate;

        /// <summary>
        /// Caller's select handler; Listen appends SetCurrent, so every selection also updates
        /// _indexCurrent.
        /// </summary>
        private Action<int> _onSelect;

        private Coroutine _focusRoutine;
        /// <summary>
        /// Index of the highlighted slot, or -1 when none; Select and Deselect use it to
        /// unhighlight.
        /// </summary>
        int _previous = -1;
        /// <summary>
        /// Last index reported through _onSelect; Listen and Reset replay it, and Unlisten sets it
        /// back to -1 so nothing is replayed.
        /// </summary>
        int _indexCurrent = -1;

        readonly List<UIRecipeSlot> _recipes = new List<UIRecipeSlot>();
        readonly List<InteractableComponent> _interactables = new List<InteractableComponent>();

        public void Listen(Action<int> onSelect)
        {
            _onSelect = onSelect;
            _onSelect += SetCurrent;
            
            InvokeSelect(_indexCurrent);
        }

        public override void Unlisten()
        {
            foreach (var recipe in _recipes)
                recipe.Unlisten();

            _onSelect = null;
            _indexCurrent = -1;
        }

        private void SetCurrent(int index)
        {
            _indexCurrent = index;
        }

        public void SetRecipes(IEnumerable<Recipe> recipes)
        {
            // Slots are reused, never destroyed: all are hidden here and the first N shown again
            // below, so with 8 slots and 5 recipes, slots 5 to 7 stay hidden.
            foreach (var item in _recipes)
            {
                item.gameObject.SetActive(false);
            }

            {
                int i = 0;

                foreach (var recipe in recipes)
                {
                    var indexRecipe = i;
                    // A slot is created only when the pool is shorter than the recipe list,
                    // through the DI container so its injected fields are filled.
                    if (_recipes.Count <= indexRecipe)
                    {
                        UIRecipeSlot item = _container.InstantiatePrefab(_recipePrefab).GetComponent<UIRecipeSlot>();
                        item.transform.SetParent(_recipesContainer, false);
                        var interactable = item.GetComponent<InteractableComponent>();
                        interactable.SetComponentUid(recipe.Uid);
                        _interactables.Add(interactable);
                        item.Deselect();
                        _recipes.Add(item);
                    }

                    // Set on every pass because a reused slot may have shown another recipe.
                    _interactables[indexRecipe].SetComponentUid(recipe.Uid);
                    _recipes[indexRecipe].gameObject.SetActive(true);
                    _recipes[indexRecipe].Set(_localization.Get(recipe.Uid, "Name", false), recipe.Icon);
                    // The slot keeps the delegate as it is now; later changes to _onSelect don't
                    // reach it.
                    _recipes[indexRecipe].Listen(indexRecipe, _onSelect);
                    i++;
                }

                // Fires the interface-update signal after slot Uids have changed.
                _interactableUpdate.Fire();
            }
        }

        public void Reset()
        {
            _scroll.value = 1;
            _onSelect.Invoke(_indexCurrent);
        }

        public void Select(int index)
        {
            if (_previous != -1)
                _recipes[_previous].Deselect();
            _recipes[index].Select();
            _previous = index;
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

        /// <summary>
        /// Scrolls to the slot (the helper takes the index plus one), schedules a simulated click,
        /// and reports the index to the select handler at once.
        /// </summary>
        public void FocusElement(int index)
        {
            if (_recipes.Count == 0) return;
            _scrollToObject.MoveToObject(index + 1);
            InvokeSelect(index);
            _onSelect.Invoke(index);
        }

        private void InvokeSelect(int index)
        {
            // Negative indices, such as the -1 default, mean there is nothing to focus.
            if (index < 0) return;

            // Only one focus may be pending: a newer request cancels the older coroutine.
            if (_focusRoutine != null)
                StopCoroutine(_focusRoutine);
            _focusRoutine = StartCoroutine(FocusOnElement(index));
        }

        private IEnumerator FocusOnElement(int index)
        {
            // Waits one frame, then simulates a pointer click with no event data on the slot's
            // interactable.
            yield return 0;
            _recipes[index].GetComponent<InteractableComponent>().OnPointerClick(null);
            _focusRoutine = null;
        }
    }
}
