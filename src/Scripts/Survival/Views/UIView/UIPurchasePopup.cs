/*
 * Sliding popup that shows a received purchase. SetIcon fills the icon, the quantity and one of
 * three explanatory texts. Listen routes the OK button, the close button and the window's own
 * close to the same callback.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class UIPurchasePopup : SlidingWindowPrefab
	{
		[SerializeField]
		private Image _bigIcon;

		[SerializeField]
		private Image _smallIcon;

		[SerializeField]
		private Text _quantityText;

		[SerializeField]
		private UISimpleButton _okButton;

		[SerializeField]
		private UISimpleButton _closeButton;

		[SerializeField]
		private GameObject _textAboutMoney;

		[SerializeField]
		private GameObject _textAboutItems;

		[SerializeField]
		private GameObject _textAboutSuperboxItem;

		public void Listen(Action onClose)
		{
			this._closeButton.Listen(onClose);
			this.ListenClose(onClose);
			this._okButton.Listen(onClose);
		}

		public override void Unlisten()
		{
			this._closeButton.Unlisten();
			this._okButton.Unlisten();
		}
		public void SetIcon(string icon, int quantity, bool isBig, bool isMoney, bool isSuperbox)
		{
			this._textAboutSuperboxItem.SetActive(isSuperbox);
			// Superbox takes priority: when isSuperbox is true only the superbox text shows,
			// whatever isMoney is. Otherwise exactly one of the money and item texts is active.
			this._textAboutMoney.SetActive(isMoney && !isSuperbox);
			this._textAboutItems.SetActive(!isMoney && !isSuperbox);
			this._bigIcon.gameObject.SetActive(isBig);
			// Only the image chosen by isBig is visible, and only that image receives the sprite.
			this._smallIcon.gameObject.SetActive(!isBig);
			if (isBig)
			{
				UISupport.SetSprite(this._bigIcon, icon);
			}
			else
			{
				UISupport.SetSprite(this._smallIcon, icon);
			}
			this._quantityText.text = quantity.ToString();
			// A quantity of 0 hides the count text, although its text is still set to "0".
			this._quantityText.gameObject.SetActive(quantity != 0);
		}
	}
}
