/*
 * Holds the detail view for one recipe: header, description, result icon and four sub-panels for
 * crafting, studying, study in progress and locked. Set stores the recipe, and the state methods
 * then switch which sub-panels are active. SetCraft uses the stored recipe, so Set must come
 * first. Listen and Unlisten fan the callbacks out to the sub-panels.
 */
using System;
using Acme.Helpers;
using Containers.Controllers;
using Things.Models;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
	public class UICraftShowRecipePanel : MonoBehaviour
	{
		[SerializeField]
		private Text _header;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private UIUpgradableResultSlot _resultSlot;

		[SerializeField]
		private CraftStudiedCraftSubPanel _craft;

		[SerializeField]
		private CraftStudiedStudySubPanel _study;

		[SerializeField]
		private CraftStudiedStudyInProgressSubPanel _studyInProgress;

		[SerializeField]
		private CraftStudiedNotEnoughLevelSubPanel _notEnoughLevel;

		/// <summary>
		/// The recipe from the last Set, later passed to the craft sub-panel.
		/// </summary>
		private Recipe _recipe;

		public void Set(string header,
		                string desc,
		                Recipe recipe)
		{
			_header.text = header;
			_description.text = desc;
			// The result slot shows only the item. Count 0 and current -1 are passed instead of
			// real amounts.
			_resultSlot.Set(item: recipe.Result.Item,
			                count: 0,
			                current: -1,
			                withGrayBackground: false);
			_recipe = recipe;
		}

		public void Listen(Action onCraft,
		                   Action onNotEnoughLevel,
		                   Action onStudy,
		                   Action onSpeedUpForGold,
		                   Action onSpeedUpForVideo,
		                   Action onStudyComplete)
		{
			_craft.Listen(onCraft);
			_notEnoughLevel
				.Listen(onNotEnoughLevel);
			_study.Listen(onStudy);
			_studyInProgress
				.Listen(onSpeedUpForGold: onSpeedUpForGold,
				        onSpeedUpForVideo: onSpeedUpForVideo,
				        onStudyComplete: onStudyComplete);
		}

		public void StartDisableTimer()
		{
			_studyInProgress
				.StartDisableTimer();
		}

		public void Unlisten()
		{
			_craft
				.Unlisten();
			_notEnoughLevel
				.Unlisten();
			_study
				.Unlisten();
			_studyInProgress
				.Unlisten();
		}

		/// <summary>
		/// Shows only the craft sub-panel and fills it from the stored recipe and the container's
		/// stock.
		/// </summary>
		public void SetCraft(StackContainer container,
		                     bool alreadyHave,
		                     bool freeCraft)
		{
			_craft
				.Activate();
			_study
				.Deactivate();
			_studyInProgress
				.Deactivate();
			_notEnoughLevel
				.Deactivate();
			_craft.SetCraft(recipe: _recipe,
			                container: container,
			                alreadyHave: alreadyHave,
			                freeCraft: freeCraft);
		}

		public void ShowHint(int count,
		                     string icon)
		{
			_craft.ShowHint(count: count,
			                icon: icon);
		}

		/// <summary>
		/// Shows only the study sub-panel, with the study time in seconds.
		/// </summary>
		public void SetRecipeAvailable(int timer)
		{
			_craft.Deactivate();
			_study.Activate();
			_studyInProgress
				.Deactivate();
			_notEnoughLevel
				.Deactivate();
			_study.Set(timer);
		}

		/// <summary>
		/// Shows only the in-progress sub-panel. timer is the seconds left, and the gold cost and
		/// the video text are passed through as given.
		/// </summary>
		public void SetRecipeInProgress(int timer,
		                                int cost,
		                                string time)
		{
			_craft
				.Deactivate();
			_study
				.Deactivate();
			_studyInProgress
				.Activate();
			_notEnoughLevel
				.Deactivate();
			_studyInProgress
				.Set(timer: timer,
				     cost: cost,
				     time: time);
		}

		public void SetNotEnoughLevel(string text,
		                              int cost)
		{
			NotEnoughLeveActivate();
			_notEnoughLevel
				.Set(text: text,
				     cost: cost);
		}

		/// <summary>
		/// The locked state keeps the craft sub-panel visible but without its enabled button, and
		/// shows the locked sub-panel beside it.
		/// </summary>
		private void NotEnoughLeveActivate()
		{
			_craft.Activate();
			_craft.DeactivateButton();
			_study
				.Deactivate();
			_studyInProgress
				.Deactivate();
			_notEnoughLevel
				.Activate();
		}

		/// <summary>
		/// Shares the locked layout but swaps in the building text and hides the unlock controls.
		/// </summary>
		public void SetRequiredBuilding(string text)
		{
			NotEnoughLeveActivate();
			_notEnoughLevel.SetConstructionRequired(text);
		}

		public void FocusOnButton(bool focus)
		{
			_craft
				.FocusOnButton(focus);
		}
	}
}
