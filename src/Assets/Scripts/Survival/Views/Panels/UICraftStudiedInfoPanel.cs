/*
 * Outer craft info panel that switches between a "choose a recipe" placeholder and the recipe
 * detail view. Almost every call is forwarded to UICraftShowRecipePanel. SetRecipe swaps the
 * placeholder for the detail view and loads the recipe. The state calls (SetCraft, SetStudy,
 * SetStudyInProgress, SetNotEnoughLevel, SetRequiredBuilding) then pick which sub-panel shows.
 * GetShopInCraft picks between the in-craft shop view and the older panel.
 */
using System;
using Acme.Gui.Abstractions;
using DefaultNamespace.ModernShop.ShopInCraft;
using Things.Models;
using Containers.Controllers;
using Acme.Helpers;
using UnityEngine;

namespace Survival.Views.Panels
{
	public class UICraftStudiedInfoPanel : AbstractPanel
	{
		/// <summary>
		/// Placeholder shown while no recipe is chosen.
		/// </summary>
		[SerializeField]
		private GameObject _chooseRecipePanel;

		[SerializeField]
		private UICraftShowRecipePanel _showRecipePanel;

		[SerializeField]
		private ShopInCraftView _shopInCraft;

		/// <summary>
		/// Panel shown in place of the in-craft shop while isTutorDone is false.
		/// </summary>
		[SerializeField]
		private GameObject _oldPanel;


		/// <summary>
		/// Only the first six callbacks are forwarded to the recipe view.
		/// </summary>
		public void Listen(Action onCraft,
		                   Action onNotEnoughLevel,
		                   Action onStudy,
		                   Action onSpeedUpForGold,
		                   Action onSpeedUpForVideo,
		                   Action onStudyComplete,
		                   Action onResume)
		{
			_showRecipePanel
				.Listen(onCraft: onCraft,
				        onNotEnoughLevel: onNotEnoughLevel,
				        onStudy: onStudy,
				        onSpeedUpForGold: onSpeedUpForGold,
				        onSpeedUpForVideo: onSpeedUpForVideo,
				        onStudyComplete: onStudyComplete);
		}

		public void StartDisableTimer()
		{
			_showRecipePanel
				.StartDisableTimer();
		}

		public override void Unlisten()
		{
			_showRecipePanel
				.Unlisten();
		}

		/// <summary>
		/// Returns to the placeholder and hides the detail view.
		/// </summary>
		public void ResetRecipe()
		{
			_chooseRecipePanel.SetActive(true);
			_showRecipePanel.Deactivate();
		}

		/// <summary>
		/// Must run before the state calls, because SetCraft on the detail view reads the recipe
		/// stored here.
		/// </summary>
		public void SetRecipe(string header,
		                      string desc,
		                      Recipe recipe)
		{
			_chooseRecipePanel.SetActive(false);
			_showRecipePanel.Activate();
			_showRecipePanel
				.Set(header: header,
				     desc: desc,
				     recipe: recipe);
		}

		public void SetCraft(StackContainer container,
		                     bool alreadyHave,
		                     bool freeCraft)
		{
			_showRecipePanel
				.SetCraft(container: container,
				          alreadyHave: alreadyHave,
				          freeCraft: freeCraft);
		}

		public void ShowHint(int count,
		                     string icon)
		{
			_showRecipePanel
				.ShowHint(count: count,
				          icon: icon);
		}

		/// <summary>
		/// A recipe ready to study, with its duration in seconds.
		/// </summary>
		public void SetStudy(int timer)
		{
			_showRecipePanel
				.SetRecipeAvailable(timer);
		}

		public void SetStudyInProgress(int timer,
		                               int cost,
		                               string time)
		{
			_showRecipePanel
				.SetRecipeInProgress(timer: timer,
				                     cost: cost,
				                     time: time);
		}

		public void SetNotEnoughLevel(string text,
		                              int cost)
		{
			_showRecipePanel
				.SetNotEnoughLevel(text: text,
				                   cost: cost);
		}

		public void SetRequiredBuilding(string text)
		{
			_showRecipePanel.SetRequiredBuilding(text);
		}

		public void FocusOnButton(bool focus)
		{
			_showRecipePanel
				.FocusOnButton(focus);
		}

		/// <summary>
		/// Exactly one of the shop view and the older panel is left active. The shop view is
		/// returned in both cases.
		/// </summary>
		public ShopInCraftView GetShopInCraft(bool isTutorDone)
		{
			_shopInCraft.gameObject.SetActive(isTutorDone);
			_oldPanel.gameObject.SetActive(!isTutorDone);
			return _shopInCraft;
		}
	}
}
