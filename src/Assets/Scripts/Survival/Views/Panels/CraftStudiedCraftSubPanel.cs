/*
 * Shows the craft section of a recipe view: a craft button in an enabled or a disabled form, an
 * "already have" label, a hint slot and a row of ingredient slots. SetCraft picks the button form
 * from the alreadyHave flag and sandbox mode. It then fills the ingredient slots from the recipe,
 * taking the held counts from the given container.
 */
using System;
using Acme.Helpers;
using Containers.Controllers;
using Things.Models;
using Save;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class CraftStudiedCraftSubPanel : MonoBehaviour
	{
		[SerializeField]
		private UISelectorButton _buttonCraftEnabled;

		[SerializeField]
		private UISimpleButton _buttonCraftDisbaled;

		[SerializeField]
		private Survival.Widgets.UIHintSlot _hint;

		[SerializeField]
		private Text _alreadyHave;

		[SerializeField]
		private UIUpgradableResultSlot[] _slots;

		[SerializeField]
		private GameObject _header;

		public void Listen(Action onCraft)
		{
			_buttonCraftEnabled.Listen(onCraft);
		}

		public void Unlisten()
		{
			_buttonCraftEnabled.Unlisten();
		}

		/// <summary>
		/// The label is hidden whenever the panel is disabled, so it reappears only when SetCraft
		/// turns it on again.
		/// </summary>
		private void OnDisable()
		{
			_alreadyHave
				.Deactivate();
		}

		public void ShowHint(int count,
		                     string icon)
		{
			_hint.Show(count: count,
			           icon: icon);
		}

		public void SetCraft(Recipe recipe,
		                     StackContainer container,
		                     bool alreadyHave,
		                     bool freeCraft = false)
		{
			// Every slot is cleared first, so slots left from a recipe with more ingredients do
			// not stay visible.
			foreach(UIUpgradableResultSlot item in _slots)
			{
				item.Deactivate();
			}

			// In sandbox mode an owned item can still be crafted, so the enabled button is shown
			// whatever alreadyHave says.
			if(alreadyHave &&
			   !SaveGameManager.SandboxEnabled)
			{
				_buttonCraftDisbaled
					.Activate();
				_buttonCraftEnabled
					.Deactivate();
				_alreadyHave
					.Activate();
			}
			else
			{
				_buttonCraftEnabled
					.Activate();
				_buttonCraftDisbaled
					.Deactivate();
				_alreadyHave
					.Deactivate();
			}

			// Sandbox and free crafts show no ingredients: the header is hidden and every slot
			// stays off.
			if(SaveGameManager.SandboxEnabled ||
			   freeCraft)
			{
				_header.SetActive(false);
				return;
			}

			if(freeCraft)
			{
				return;
			}

			// Slots are filled in order and ingredients with no item are skipped, so wood x3,
			// none, stone x2 fill slots 0 and 1. _slots needs at least as many entries as there
			// are non-empty ingredients.
			int counter = 0;
			foreach(Ingredient item in recipe.Ingredients)
			{
				if(item.Item == null)
				{
					continue;
				}

				_slots[counter]
					.Activate();
				_slots[counter]
					.Set(item: item.Item,
					     count: item.Amount,
					     withGrayBackground: false,
					     current: container.Count(item.Thing));
				counter++;
			}
		}

		public void FocusOnButton(bool focus)
		{
			_buttonCraftEnabled.ShowSelect(focus);
		}

		public void DeactivateButton()
		{
			_buttonCraftEnabled
				.Deactivate();
		}
	}
}
