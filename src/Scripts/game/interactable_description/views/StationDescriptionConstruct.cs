/*
 * Popup describing a station to install. Init fills the title, text, level, recipes and icon,
 * stores a hide callback and the anchor position, then activates the view. Close hides it and runs
 * the callback, and install fires the backpack Back transition.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using InteractableDescription.Enums;
using Survival;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using Things.Models;
using Zenject;
using Other.UISupport;


using UnityEngine;
using UnityEngine.UI;
using Zenject;
using static Survival.Windows.BackpackManager;
using Survival.Controllers;
using Survival.Widgets.UI.Button;
using Containers.Models;
using InteractableDescription.Signals;
using Other.UISupport;

namespace InteractableDescription.Views
{
	public class StationDescriptionConstruct : BaseDescription
	{
		[Inject] private Transitions _backpackTransitions;
		[Inject] private SelectionManager _selectionManager;

		[SerializeField] private Text 	_title  	= default;
		[SerializeField] private Text 	_text   	= default;
		[SerializeField] private Text 	_level 		= default;
		[SerializeField] private Text 	_recipes 	= default;
		[SerializeField] private Image _icon		= default;
		[SerializeField] private UISimpleButton _buttonClose = default;
		[SerializeField] private UISimpleButton _buttonInstall = default;

		public override DescriptionType Type => DescriptionType.Food;

		private Action _onHide;

		private void Start()
		{
			// The buttons are bound once in Start, so they work for every later Init.
			_buttonClose.Listen(Hide);
			_buttonInstall.Listen(Use);
		}

		private void Use()
		{
			_backpackTransitions.Back.Fire();
		}

		public void Init(string title, string text, string icon, string level, string reicpes, RectTransform target, Action onHide = null, bool moveable = false)
		{
			_title.text 	= title;
			_text.text 		= text;
			_level.text		= level;
			_recipes.text	= reicpes;
			_icon.SetSprite(icon);
			_onHide = onHide;

			// Only the world position is kept, so later movement of the anchor is not followed.
			_target 	= target.position;
			_moveable	= moveable;
			Active();
		}

		/// <summary>
		/// Runs the base hide first, then the callback passed to the latest Init, if there is one.
		/// </summary>
		public override void Hide()
		{
			base.Hide();
			_onHide?.Invoke();
		}
	}
}
