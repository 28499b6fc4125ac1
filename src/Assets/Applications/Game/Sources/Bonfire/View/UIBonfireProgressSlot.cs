/*
 * Drives one bonfire progress slot. It turns an integer state into a private Condition, and that
 * choice decides which backgrounds, lock, timer and buttons are visible. It also shows the item's
 * icon, count and colour background, formats the countdown, and swaps between the buy and
 * first-buy buttons. Callers wire the four button actions with Listen and drop them with Unlisten.
 * SetCostBuy only acts while a buy button is already visible, so SetState should run before it.
 * Separate animators play the blink pulse and the hint popup.
 */
using Acme.Helpers;
using DG.Tweening;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using System;
using System.Linq;
using TMPro;
using Things.Models;
using UnityEngine;
using UnityEngine.UI;
using InteractableInterface.StandartView;

#pragma warning disable

public class UIBonfireProgressSlot : MonoBehaviour
{
	[SerializeField] private UIDragContainerDisplay _output;
	[SerializeField] private Image _background;
	[SerializeField] private Image _readyBackground;
	[SerializeField] private Image _colorBackground;
	[SerializeField] private Image _lock;
	[SerializeField] private Image _image;
	[SerializeField] private Text _count;
	[SerializeField] private Text _timer;
	[SerializeField] private UISimpleButton _take;
	[SerializeField] private UISimpleButton _buy;
	[SerializeField] private UISimpleButton _firstBuy;
	[SerializeField] private UISimpleButton _speedUp;

	[SerializeField] private InteractableComponent _interactableTake;
	[SerializeField] private InteractableComponent _interactableSpeedUp;

	[SerializeField] private Animator _animator;
	[SerializeField] private Animator _hintAnimator;
	[SerializeField] private Text _hintText;
	[SerializeField] private Image _hintIcon;

	[SerializeField] private Text _speedUpCost;
	[SerializeField] private Text _speedUpText;
	[SerializeField] private Image _speedUpDublon;

	[SerializeField] private Text _buttonText;

	/// <summary>
	/// Animator parameter hashes are computed once per instance so SetBlink and ShowHint avoid
	/// string lookups on every call.
	/// </summary>
	private readonly int _pulse = Animator.StringToHash("Blink");
	private readonly int _show = Animator.StringToHash("Show");

	/// <summary>
	/// Each action is handed to its own button; Unlisten detaches all four, so the two calls should
	/// be paired.
	/// </summary>
	public void Listen(Action onBuy, Action onTake, Action onSpeedUp, Action onFirstBuy)
	{
		_take.Listen(onTake);
		_buy.Listen(onBuy);
		_speedUp.Listen(onSpeedUp);
		_firstBuy.Listen(onFirstBuy);
	}

	public void Unlisten()
	{
		_take.Unlisten();
		_buy.Unlisten();
		_speedUp.Unlisten();
		_firstBuy.Unlisten();
	}
	/// <summary>
	/// The integer is cast straight to Condition, which follows declaration order: 0 Locked, 1
	/// Empty, 2 InProgress, 3 Ready. Any other value matches no case and leaves the slot unchanged.
	/// </summary>
	public void SetState(int state)
	{
		ChangeState((Condition)state);
	}

	/// <summary>
	/// Every case sets each listed object explicitly, so the result does not depend on the previous
	/// state. Buy appears only in Locked, speed-up only in InProgress, and take only in Ready.
	/// Ready is also the only state that makes the item image a raycast target. First-buy is always
	/// hidden here and is shown only by SetCostBuy.
	/// </summary>
	private void ChangeState(Condition condition)
	{
		switch (condition)
		{
			case Condition.Locked:
				GameObjectHelpers.Activate(_background);
				GameObjectHelpers.Deactivate(_readyBackground);
				GameObjectHelpers.Deactivate(_colorBackground);
				GameObjectHelpers.Activate(_lock);
				GameObjectHelpers.Deactivate(_timer);
				GameObjectHelpers.Activate(_buy);
				GameObjectHelpers.Deactivate(_firstBuy);
				GameObjectHelpers.Deactivate(_take);
				_image.raycastTarget = false;
				GameObjectHelpers.Deactivate(_speedUp);
				break;
			case Condition.Empty:
				GameObjectHelpers.Activate(_background);
				GameObjectHelpers.Deactivate(_readyBackground);
				GameObjectHelpers.Deactivate(_colorBackground);
				GameObjectHelpers.Deactivate(_lock);
				GameObjectHelpers.Deactivate(_timer);
				GameObjectHelpers.Deactivate(_buy);
				GameObjectHelpers.Deactivate(_firstBuy);
				GameObjectHelpers.Deactivate(_take);
				_image.raycastTarget = false;
				GameObjectHelpers.Deactivate(_speedUp);
				break;
			case Condition.InProgress:
				GameObjectHelpers.Activate(_background);
				GameObjectHelpers.Deactivate(_readyBackground);
				GameObjectHelpers.Activate(_colorBackground);
				GameObjectHelpers.Deactivate(_lock);
				GameObjectHelpers.Activate(_timer);
				GameObjectHelpers.Deactivate(_buy);
				GameObjectHelpers.Deactivate(_firstBuy);
				GameObjectHelpers.Deactivate(_take);
				_image.raycastTarget = false;
				GameObjectHelpers.Activate(_speedUp);
				break;
			case Condition.Ready:
				GameObjectHelpers.Deactivate(_background);
				GameObjectHelpers.Activate(_readyBackground);
				GameObjectHelpers.Deactivate(_colorBackground);
				GameObjectHelpers.Deactivate(_lock);
				GameObjectHelpers.Deactivate(_timer);
				GameObjectHelpers.Deactivate(_buy);
				GameObjectHelpers.Deactivate(_firstBuy);
				GameObjectHelpers.Activate(_take);
				_image.raycastTarget = true;
				GameObjectHelpers.Deactivate(_speedUp);
				break;
		}
	}

	/// <summary>
	/// The parameter named sprite is an Item. Its uid is prefixed with "Output" and "SpeedUp" to
	/// give the two interactable components distinct ids; for example, uid "Axe" yields "OutputAxe"
	/// and "SpeedUpAxe". Image and count are re-shown to undo ResetItem.
	/// </summary>
	public void SetItem(Item sprite, string buttonText, int count = 1)
	{
		GameObjectHelpers.Activate(_image);
		GameObjectHelpers.Activate(_count);

		_buttonText.text = buttonText;

		_interactableTake.SetComponentUid("Output" + sprite.Uid.Uid);
		_interactableSpeedUp.SetComponentUid("SpeedUp" + sprite.Uid.Uid);

		Other.UISupport.UISupport.SetSprite(_image, sprite.Icon);
		_count.text = count.ToString();

		Other.UISupport.UISupport.SetSprite(_colorBackground, sprite.BackgroundIcon);
	}

	/// <summary>
	/// Hides only the image and count; the state objects set by SetState are left as they are.
	/// </summary>
	public void ResetItem()
	{
		GameObjectHelpers.Deactivate(_count);
		GameObjectHelpers.Deactivate(_image);
	}

	/// <summary>
	/// Hours are folded into the minutes, so the text reads as total minutes. For example, 3725
	/// seconds is 1 h 2 min 5 s, shown as "62:05".
	/// </summary>
	public void SetTimer(int time)
	{
		TimeSpan	time_span = TimeSpan.FromSeconds(time);
		var	ts = $"{time_span.Minutes + time_span.Hours * 60:00}:{time_span.Seconds:00}";

		_timer.text = ts;
	}

	/// <summary>
	/// Returns when any button reference is missing. It chooses a button only if one of the two is
	/// already active in the hierarchy, which in practice means the Locked state. With firstBuy the
	/// first-buy button is shown without a price. Otherwise the cost goes into the first Text found
	/// under the buy button.
	/// </summary>
	public void SetCostBuy(int buyCost, bool firstBuy)
	{
		if (_buy == null || _buy.gameObject == null || _firstBuy == null || _firstBuy.gameObject == null)
		{
			return;
		}

		if (_buy.gameObject.activeInHierarchy || _firstBuy.gameObject.activeInHierarchy)
		{
			if (firstBuy)
			{
				GameObjectHelpers.Deactivate(_buy);
				GameObjectHelpers.Activate(_firstBuy);
			}
			else
			{
				GameObjectHelpers.Deactivate(_firstBuy);
				GameObjectHelpers.Activate(_buy);
				Text buyText = _buy.GetComponentInChildren<Text>();

				if (buyText != null)
				{
					buyText.text = string.Concat(buyCost);
				}
			}
		}
	}

	/// <summary>
	/// True shows the cost number and its icon and hides the alternative speed-up text; false does
	/// the reverse.
	/// </summary>
	public void SetDublonIcon(bool cond)
	{
		_speedUpCost.enabled = cond;
		_speedUpDublon.enabled = cond;
		_speedUpText.enabled = !cond;
	}

	public void SetCostSpeedup(int cost)
	{
		_speedUpCost.text = cost.ToString();
	}

	/// <summary>
	/// Skipped while the slot is inactive in the hierarchy. The bool is written only when it
	/// differs from the animator's current value.
	/// </summary>
	public void SetBlink(bool cond)
	{
		if (!gameObject.activeInHierarchy)
		{
			return;
		}

		if (_animator.GetBool(_pulse) == cond)
		{
			return;
		}

		_animator.SetBool(_pulse, cond);
	}

	/// <summary>
	/// Text and animator are null-checked but the icon is set regardless. Setting the Show trigger
	/// replays the hint animation on each call.
	/// </summary>
	public void ShowHint(string text, string icon)
	{
		if (_hintText != null)
		{
			_hintText.text = text;
		}
		Other.UISupport.UISupport.SetSprite(_hintIcon, icon);

		if (_hintAnimator != null)
		{
			_hintAnimator.SetTrigger(_show);
		}
	}

	/// <summary>
	/// Member order matters because SetState casts raw integers into this enum.
	/// </summary>
	private enum Condition
	{
		Locked,
		Empty,
		InProgress,
		Ready
	}
}
