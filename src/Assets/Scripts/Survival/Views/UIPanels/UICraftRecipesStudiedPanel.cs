/*
 * Recipe list of the craft screen. Slot objects are pooled, and each slot shows a recipe's name,
 * icon, availability and study state. SetRecipes grows the pool as needed, binds each slot to its
 * index and the selection callback, and then fires the interface tree update. Refresh only updates
 * slots that already exist. Availability comes from the player's level, the recipes the player has
 * studied and the required building, or from the builder alone in sandbox mode.
 */
using System;
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Localization.Controllers;
using Acme.Utils;
using Construct.Controllers;
using InteractableInterface.Signals;
using InteractableInterface.StandartView;
using Other;
using Save;
using Save.Models;
using Things.Models;
using Survival.UIController;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Survival.Views.UIPanels
{
	public class UICraftRecipesStudiedPanel : AbstractPanel
	{
		[SerializeField]
		private ScrollToObject _scroll;

		[SerializeField]
		private UICraftRecipeStudiedSlot _recipePrefab;

		[SerializeField]
		private Transform _recipesContainer;

		[SerializeField]
		private UITabSwitchGroup _switchGroup;

		[Inject]
		private LocalizationManager _localization;

		[Inject]
		private DiContainer _di;

		/// <summary>
		/// Holds the interactable component of each pooled slot, at the same index as _recipeSlots.
		/// </summary>
		private readonly List<InteractableComponent> _interactables = new List<InteractableComponent>();

		[Inject]
		private UpdateInterfaceTree _interactableUpdate;

		[Inject]
		private RedMarkManager _redMarkManager;

		[Inject]
		private Builder _builder;

		/// <summary>
		/// Animator trigger hash passed to a slot's ShowText.
		/// </summary>
		private readonly int SHOW = Animator.StringToHash("Show");

		private readonly List<UICraftRecipeStudiedSlot> _recipeSlots =
			new List<UICraftRecipeStudiedSlot>();

		/// <summary>
		/// Selection callback from Listen. It is given to slots in SetRecipes, so Listen must come
		/// first.
		/// </summary>
		private Action<int> _onSelect;

		/// <summary>
		/// Index of the last selected slot, or -1 before any selection. Deselect does not reset it.
		/// </summary>
		private int _previous = -1;

		public void Listen(Action<int> onSelect,
		                   Action<string> onSwitch)
		{
			_onSelect = onSelect;
			_switchGroup.Listen(onSwitch);
		}

		public override void Unlisten()
		{
			foreach(UICraftRecipeStudiedSlot item in _recipeSlots)
			{
				item.Unlisten();
			}

			_switchGroup
				.Unlisten();
			_onSelect = null;
		}

		/// <summary>
		/// Updates existing slots in place. Slots beyond the list are hidden, and recipes beyond
		/// the slot count are ignored, so no slot is created here.
		/// </summary>
		public void Refresh(List<Recipe> recipes,
		                    PlayerJson player)
		{
			for(int i = 0;
			    i < _recipeSlots.Count;
			    i++)
			{
				if(i >= recipes.Count)
				{
					_recipeSlots[i]
						.gameObject
						.SetActive(false);
				}
				else
				{
					SetRecipe(i,
					          recipes[i],
					          player);
				}
			}
		}

		/// <summary>
		/// With isScroll the list also scrolls to its first entry.
		/// </summary>
		public void SwitchGroup(string type,
		                        bool isScroll = false)
		{
			_switchGroup.SetSwitch(type);
			if(isScroll)
			{
				_scroll.MoveToObject(0);
			}
		}

		public void HideSwitchGroup()
		{
			_switchGroup.HideSwitches();
		}

		public void SetSwitchVisible(string type,
		                             bool active)
		{
			_switchGroup.SetSwitchVisible(type,
			                              active);
		}

		/// <summary>
		/// Every pooled slot is hidden first. Only the first recipes.Count slots are re-shown, so a
		/// shorter list leaves no stale entries.
		/// </summary>
		public void SetRecipes(List<Recipe> recipes,
		                       PlayerJson player)
		{
			foreach(UICraftRecipeStudiedSlot item in _recipeSlots)
			{
				item.gameObject
				    .SetActive(false);
			}

			int counter = 0;

			foreach(Recipe recipe in recipes)
			{
				int index = counter;

				// A new slot is created only when the pool is too small. It is created through the
				// injection container so its injected fields get filled.
				if(_recipeSlots.Count <= index)
				{
					UICraftRecipeStudiedSlot prefab = _di.InstantiatePrefab(_recipePrefab)
					                                     .GetComponent<UICraftRecipeStudiedSlot>();

					prefab
						.transform
						.SetParent(_recipesContainer,
						           false);

					InteractableComponent interactable = prefab
					                                     .GetComponent<InteractableComponent>();
					_interactables.Add(item: interactable);

					prefab.Deselect();
					_recipeSlots
						.Add(prefab);
				}

				// The slot's interactable is tagged with the recipe uid.
				_interactables[index]
					.SetComponentUid(recipe.Uid);

				_recipeSlots[index]
					.gameObject
					.SetActive(true);

				_recipeSlots[index]
					.Listen(index,
					        _onSelect);
				SetRecipe(index,
				          recipe,
				          player);

				++counter;
			}

			// The interface tree update fires once, after all slots are set.
			_interactableUpdate
				.Fire();
		}

		/// <summary>
		/// Decides availability and study state for one slot and writes them, plus the marker
		/// state, into it.
		/// </summary>
		private void SetRecipe(int index,
		                       Recipe recipe,
		                       PlayerJson player)
		{
			string requirement = recipe.Requirement;
			// A recipe with no requirement counts as base. Otherwise the required building must
			// already be built.
			bool isBase = requirement == string.Empty;

			if(!isBase)
			{
				isBase = _builder.IsItemAlreadyBuilded(requirement);
			}
			
			// Locked only when player level + 1 is below the recipe level and the recipe is not
			// studied. At level 4 a level-6 recipe is locked (5 < 6), but a level-5 recipe is not.
			bool available = !(player.Level + 1 < recipe.Level &&
			                   !player.RecipeUids.Contains(item: recipe.Uid)) && isBase;
			string name = _localization.Get(uid: recipe.Uid,
			                                domain: "Name",
			                                warn: false);

			UICraftRecipeStudiedSlot recipeSlot = _recipeSlots[index];
			ThingType thingType;
			// In sandbox mode the builder's check for the result item replaces the level and
			// building rules entirely.
			if(SaveGameManager.SandboxEnabled)
			{
				thingType = recipe.Result.Item.Uid;
				available = Builder.IsBuildInMainGame(thingType.Uid);
			}

			recipeSlot.Set(header: name,
			               icon: recipe.Icon,
			               isAvailable: available,
			               isPremiumRecipe: false,
			               isPremiumEnable: true,
			               item: recipe.Result.Item);

			if(SaveGameManager.SandboxEnabled)
			{
				// This zeroes the Time of the shared recipe object, not a copy.
				recipe.Time = 0;
			}

			// A recipe with no study time starts as done.
			bool isDone = recipe.Time == 0;

			if(available)
			{
				int i = player.RecipeUids.FindIndex(item => item == recipe.Uid);
				bool isDoing = false;
				// For a studied recipe, done means the stored finish time has passed. A stored
				// long.MaxValue counts as neither done nor in progress.
				if(i > -1)
				{
					long timer = player.RecipeTimers[i];
					long time = DateTime.Now.Ticks - timer;
					isDone = time > 0;
					isDoing = timer != long.MaxValue && !isDone;
				}

				recipeSlot.Set(isNotAvailable: isDone,
				               studying: isDoing,
				               isHide: !isDone);
			}
			else
			{
				recipeSlot.Set(isNotAvailable: true,
				               studying: false,
				               isHide: true);
			}

			// Only a single recipe whose item is already built gets the green marker. The red
			// marker is off in every case.
			if(_redMarkManager.IsSingle(item: recipe) &&
			   _redMarkManager.IsBuilded(item: recipe))
			{
				recipeSlot.ShowGreenMarker(true);
				recipeSlot.ShowRedMarker(false);
				return;
			}

			recipeSlot.ShowGreenMarker(false);
			recipeSlot.ShowRedMarker(false);
		}

		/// <summary>
		/// Remembers the index so that Deselect can clear it later.
		/// </summary>
		public void Select(int index)
		{
			_recipeSlots[index]
				.Select();
			_previous = index;
			_scroll.MoveToObject(index);
		}

		public void SelectAndFlash(int index)
		{
			Select(index);
			_recipeSlots[index]
				.Flash(true);
		}

		/// <summary>
		/// Clears the selection and flash on the last selected slot. It does nothing before the
		/// first Select.
		/// </summary>
		public void Deselect()
		{
			if(_previous != -1)
			{
				_recipeSlots[_previous]
					.Deselect();
				_recipeSlots[_previous]
					.Flash(false);
			}
		}

		public void ShowText(int index)
		{
			_recipeSlots[index]
				.ShowText(SHOW);
		}
	}
}
