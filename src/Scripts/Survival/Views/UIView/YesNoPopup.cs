/*
 * Yes/no confirmation popup. Listen routes the no button, the close button and the window's own
 * close to onNo, and the yes button to onYes. Refresh sets the description and an upper-cased
 * header, and two setters swap button sprites by name.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class YesNoPopup : SlidingWindowPrefab
	{
		[SerializeField]
		private Text _description;

		[SerializeField]
		private Text _header;

		[SerializeField]
		private UISimpleButton _yesButton;

		[SerializeField]
		private UISimpleButton _closeButton;

		[SerializeField]
		private UISimpleButton _noButton;

		public void Listen(Action onYes, Action onNo)
		{
			this._closeButton.Listen(onNo);
			this._noButton.Listen(onNo);
			this._yesButton.Listen(onYes);
			this.ListenClose(onNo);
		}

		public override void Unlisten()
		{
			this._closeButton.Unlisten();
			this._noButton.Unlisten();
			this._yesButton.Unlisten();
		}

		public void Refresh(string description, string header)
		{
			Debug.Log("Survival.Views.UIView----YesNoPopup.Refresh=========>   "+this.gameObject.name);
			Debug.Log($"_description=========>   {this._description}");
			Debug.Log($"_header=========>   {this._header}");
			this._description.text = description;
			this._header.text = header.ToUpper();
		}

		public void SetGrayButtons(bool isGrayIcons)
		{
			// Only the yes button's sprite changes, between the named gray and green sprites; its
			// listeners stay bound.
			UISupport.SetSprite(this._yesButton.GetComponent<Image>(), isGrayIcons ? "GrayInactive2" : "GreenButton");
		}

		public void SetNoGreen(bool isGreen)
		{
			// The mapping is reversed from SetGrayButtons: true makes the no button green.
			UISupport.SetSprite(this._noButton.GetComponent<Image>(), isGreen ? "GreenButton" : "GrayInactive2");
		}
	}
}
