/*
 * Icon and amount shown for a dragged item. It sits on top of its siblings, starts hidden, and
 * hides itself whenever the ScreenState observer reports Nothing. SetItem shows or hides it
 * depending on whether a sprite name is given.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Other.UISupport;
using UnityEngine;
using Acme.Helpers;
using Observer;
using Observer.Interfaces;
using Survival.Windows;
using Zenject;
using UnityEngine.UI;
using Things.Models;

namespace Survival.Widgets
{
	public class UIDragItem : AbstractPanel, IPanel
	{
		[Inject] private ObserverManager _observerManager;
		[SerializeField] private Image _icon;
		[SerializeField] private Text _amount;

		private float _size = 0;

		private IObserverLite<ScreenState> _screenObserver;


		private void Start()
		{
			transform.SetAsLastSibling();
			Hide();

			_screenObserver = _observerManager.GetObserver<ScreenState>("ScreenState");
			_screenObserver.Update += ScreenObserverOnUpdate;
		}

		private void ScreenObserverOnUpdate(ScreenState screenState)
		{
			if (screenState == ScreenState.Nothing)
			{
				Hide();
			}
		}
		public void SetItem(string sprite, string amount = "")
		{
			// Only the empty string hides the item; the amount text is set either way.
			if (sprite == string.Empty)
			{
				Hide();
			}
			else
			{
				Show();
				_icon.SetSprite(sprite);
			}

			_amount.text = amount;
		}

		private void Show()
		{
			_icon.enabled = true;
			_amount.enabled = true;
		}

		public void Hide()
		{
			// Guards against components that are unassigned or already destroyed.
			if(_icon)
				_icon.enabled = false;

			if(_amount)
				_amount.enabled = false;
		}

		/// <summary>
		/// The fixed uid and empty Listen satisfy IPanel.
		/// </summary>
		public string Uid { get { return "DragItem"; } }
		public void Listen() { }
	}
}
