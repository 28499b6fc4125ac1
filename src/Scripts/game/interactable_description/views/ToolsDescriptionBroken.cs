/*
 * Popup for a broken tool, laid out like the tool popup with title, text, level, distance,
 * durability and icon. Init fills them, stores a hide callback and anchor position, and activates
 * the view. Close hides it, while the repair button's Use only logs a message.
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
using Survival.Widgets.UI.Button;
using Survival;
using Things.Models;
using Zenject;
using Containers.Models;
using InteractableDescription.Signals;
using Other.UISupport;
using Survival.Controllers;
using Survival.Widgets.UI.Button;

namespace InteractableDescription.Views
{
	public class ToolsDescriptionBroken : BaseDescription
	{
		[Inject] private SelectionManager _selectionManager;

		[SerializeField] private Text _title	= default;
		[SerializeField] private Text _text    	= default;
		[SerializeField] private Text _level    = default;
		[SerializeField] private Text _distance = default;
		[SerializeField] private Text _durability = default;
		[SerializeField] private Image _icon 	= default;
		[SerializeField] private UISimpleButton _buttonClose = default;
		[SerializeField] private UISimpleButton _buttonRepair = default;

		public override DescriptionType Type => DescriptionType.Food;

		private Action _onHide;

		private void Start()
		{
			// Bound once in Start. Hide is the override below, so closing also runs the callback.
			_buttonClose.Listen(Hide);
			_buttonRepair.Listen(Use);
		}

		private void Use()
		{
			Debug.Log("<color=red>Метод Use еще не описан</color>");
		}
		
		public void Init(string title, string text, string icon, string level, string distance, string durability, RectTransform target, Action onHide = null, bool moveable = false)
		{
			_title.text = title;
			_text.text = text;
			_level.text = level;
			_distance.text = distance;
			_durability.text = durability;
			
			_icon.SetSprite(icon);
			_onHide = onHide;

			// World position of the anchor at Init time, not a live reference.
			_target = target.position;
			_moveable = moveable;
			Active();
		}

		public override void Hide()
		{
			base.Hide();
			// The call is null-conditional, so a popup opened without a callback hides without
			// error.
			_onHide?.Invoke();
		}
	}
}
