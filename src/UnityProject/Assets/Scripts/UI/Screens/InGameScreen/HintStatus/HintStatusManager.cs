/*
 * Single entry point for the shared HintStatusView. Showing the same uid again while the view is
 * open closes it instead, and every close runs the registered callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Survival.Views.HintStatus
{
	public class HintStatusManager
	{
		public enum HintDirection
		{
			Under,
			Above,
			Left,
			Right
		}

		private HintStatusView _view;

		private string _previous;

		/// <summary>
		/// Callbacks are added on each Show that passes one and are not removed here, so every
		/// Close runs all of them.
		/// </summary>
		private List<Action> _onClose = new List<Action>();

		public HintStatusManager(HintStatusView view)
		{
			_view = view;
		}

		public void Show(Vector2 point, string uid, HintDirection direction, HintStatusView.HintType type, Action onClose = null)
		{
			if (onClose != null)
			{
				_onClose.Add(onClose);
			}
			if (_view == null || _view.gameObject == null)
			{
				return;
			}
			// A second tap on the same uid acts as a toggle.
			if (_view.gameObject.activeSelf && _previous == uid)
			{
				Close();
				return;
			}
			_previous = uid;
			_view.Show(null);
			_view.Show(point, uid, direction, Close, type);
		}

		public void Close()
		{
			// Callbacks run only when the view was active, so a repeated Close does nothing.
			if (_view != null && _view.gameObject != null && _view.gameObject.activeSelf)
			{
				_view.gameObject.SetActive(false);
				for (int i = 0; i < _onClose.Count; i++)
				{
					_onClose[i]?.Invoke();
				}
			}
		}
	}
}
