/*
 * Fills a recipe result panel with up to two ingredient slots, an output slot and a list of effect
 * views. Ingredient slots show the required amounts and the counts held in a given container, and
 * the output slot shows the first result item and its amount. SetRecipe runs these steps in order.
 * SetDescription swaps the output slot's description component between two kinds based on the
 * item's class, then injects the new one. Listen and Unlisten wire the back and cook buttons.
 */
using System;
using System.Collections.Generic;
using Containers.Controllers;
using Things.Enums;
using InteractableDescription.Views;
using InteractableDescription.Views.Helpers;
using Survival.Scales.DataBase;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
namespace Survival.Widgets
{
    public class UIUpgradableResultDisplay : MonoBehaviour
    {
        /// <summary>
        /// Ingredient slots. SetRecipe always addresses indices 0 and 1, so the array needs at
        /// least two entries.
        /// </summary>
        [SerializeField] private UIUpgradableResultSlot[] _input;
        [SerializeField] private UIUpgradableResultSlot _output;
        
        [SerializeField] private UISimpleButton _back;
        [SerializeField] private UISelectorButton _cook;

        [Header("Эффекты")]
        [SerializeField] private GameObject _effectContent;
        [SerializeField] private EffectInfoView[] _effectViews;
        
        [Inject] private DiContainer _di;
        
        public void Listen(Action onBack, Action onCook)
        {
            _back.Listen(onBack);
            _cook.Listen(onCook);
        }

        public void Unlisten()
        {
            _back.Unlisten();
            _cook.Unlisten();
        }

        public void SetRecipe(Models.StationRecipe recipe, StackContainer container, List<WindowView> effects)
        {
            SetInput(0, recipe, container);
            SetInput(1, recipe, container);
            // Only the first result entry is shown; any further entries in recipe.Result are not
            // displayed.
            SetDescription(recipe.Result[0].Item); 
            _output.Set(recipe.Result[0].Item, recipe.Result[0].Amount, false, -1);
            SetEffects(effects);
        }

        private void SetDescription(Things.Models.Item item)
        {
            // Boots, capes, hats, pants and consumables get an ItemObjectDescription, and every
            // other class gets an ItemObjectFindDescription. Both existing kinds are destroyed
            // before the new one is added. Unity's Destroy is deferred to the end of the frame, so
            // the old and new components briefly coexist.
            if (item.Kind == ThingClass.Boots || item.Kind == ThingClass.Cape || item.Kind == ThingClass.Hat || item.Kind == ThingClass.Pants || item.Kind == ThingClass.Consumable)
            {
                var itemDescription =  _output.gameObject.GetComponent<ItemObjectDescription>();
                if (itemDescription != null)
                {
                    Destroy(itemDescription);
                }
                var findDescription =  _output.gameObject.GetComponent<ItemObjectFindDescription>();
                if (findDescription != null)
                {
                    Destroy(findDescription);
                }
                var int_description =  _output.gameObject.AddComponent<ItemObjectDescription>();
                int_description.SetItem(item);
                // The new component is injected through its game object so that its dependencies
                // get filled.
                _di.InjectGameObject(int_description.gameObject);
            } else
            {
                var describable =  _output.gameObject.GetComponent<ItemObjectFindDescription>();
                if (describable != null)
                {
                    Destroy(describable);
                }
                var objectDescription =  _output.gameObject.GetComponent<ItemObjectDescription>();
                if (objectDescription != null)
                {
                    Destroy(objectDescription);
                }
                var int_description =  _output.gameObject.AddComponent<ItemObjectFindDescription>();
                int_description.SetItem(item);
                _di.InjectGameObject(int_description.gameObject);
            }
        }

        private void SetEffects(List<WindowView> effects)
        {
            // A null or empty list hides the whole effect section. Otherwise, views past
            // effects.Count are hidden, and effects beyond the number of views are not shown.
            var enabled = effects != null && effects.Count > 0;
            _effectContent.gameObject.SetActive(enabled);

            if (!enabled)
            {
                return;
            }

            for (var i = 0; i < _effectViews.Length; i++)
            {
                _effectViews[i].gameObject.SetActive(i < effects.Count);
                if (i < effects.Count)
                {
                    _effectViews[i].Set(effects[i].Value, effects[i].Icon);
                }
            }
        }

        private void SetInput(int index, Models.StationRecipe recipe, StackContainer container)
        {
            // A slot is hidden when the recipe has no ingredient at that index; for example, a
            // one-ingredient recipe hides slot 1.
            if (index >= recipe.Consume.Length)
            {
                _input[index].gameObject.SetActive(false);
                return;
            }
            _input[index].gameObject.SetActive(true);
            Things.Models.Ingredient ingredient = recipe.Consume[index];
			int count = ingredient.Amount;
			// The slot receives the required amount and how many of that ingredient the container
			// currently holds.
			_input[index].Set(ingredient.Item, count, false, container.Count(ingredient.Thing));
        }

        public void FocusButton(bool flashing)
        {
            _cook.ShowSelect(flashing);
        }
    }
}
