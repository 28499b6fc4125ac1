/*
 * Popup offering a choice between watching a video and paying dublons. Set fills the header and
 * description and switches the price area between a free label and a cost with a dublon icon.
 * Listen binds the video, dublons and close buttons, and Unlisten releases all three.
 */
using System;
using Acme.Helpers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
	public class VideoOrDublonsPopup : SlidingWindowPrefab
	{
		[SerializeField]
		private UISimpleButton _video;

		[SerializeField]
		private UISimpleButton _dublons;

		[SerializeField]
		private UISimpleButton _close;

		[SerializeField]
		private Text _header;

		[SerializeField]
		private Text _description;

		[SerializeField]
		private Text _dudlonsCost;

		[SerializeField]
		private Text _free;

		[SerializeField]
		private Image _dublon;

		public void Set(int dublonsCost, string headerText, string descrText)
		{
			// The header is always shown upper-cased.
			this._header.text = headerText.ToUpper();
			this._description.text = descrText;
			// A cost of 0 shows the free label and hides the cost text and icon. Any other value,
			// such as 25, shows "25" with the icon and also hides the video button.
			if (dublonsCost == 0)
			{
				this._free.Activate();
				this._dudlonsCost.Deactivate();
				this._dublon.Deactivate();
			}
			else
			{
				this._free.Deactivate();
				this._dudlonsCost.Activate();
				this._dublon.Activate();
				this._dudlonsCost.text = dublonsCost.ToString();
				this._video.gameObject.SetActive(false);
			}
		}

		public void ShowVideoButton(bool show)
		{
			this._video.gameObject.SetActive(false);
		}

		public void Listen(Action onVideo, Action onDublons, Action onClose)
		{
			this._video.Listen(onVideo);
			this._dublons.Listen(onDublons);
			this._close.Listen(onClose);
		}

		public override void Unlisten()
		{
			this._video.Unlisten();
			this._dublons.Unlisten();
			this._close.Unlisten();
		}
	}
}
