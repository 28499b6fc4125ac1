/*
 * Sliding popup with take and close buttons and an upgradable result slot. SetSlot fills the slot
 * with an item and a count, and ShowSlot toggles the slot's visibility.
 */
using System;
using Survival.Widgets.UI.Button;
using Things.Models;
using UnityEngine;

namespace Survival.Views.UIView
{
	public class UIVideoUnavailablePopup : SlidingWindowPrefab
	{
		[SerializeField]
		private UISimpleButton _takeButton;

		[SerializeField]
		private UISimpleButton _closeButton;

		[SerializeField]
		private UIUpgradableResultSlot _slot;

		public void Listen(Action onTake, Action onClose)
		{
			this._closeButton.Listen(onClose);
			// The close callback is also given to the base window, so closing the window itself
			// reaches onClose too.
			this.ListenClose(onClose);
			this._takeButton.Listen(onTake);
		}

		public override void Unlisten()
		{
			this._closeButton.Unlisten();
			this._takeButton.Unlisten();
		}

		public void SetSlot(Item item, int count)
		{
			this._slot.Set(item, count, false, -1);
		}

		public void ShowSlot(bool show)
		{
			this._slot.gameObject.SetActive(show);
		}
	}
}
