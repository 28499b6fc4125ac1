/*
 * Turns a 2D collider into a tappable map button driven by mouse events. Each Listen overload
 * stores one callback and its argument without clearing the others, and Unlisten clears them all.
 * A press scales the button down and a release scales it back, then fires every stored callback
 * unless the pointer moved far enough to count as a drag.
 */
using System;
using DG.Tweening;
using Survival.Islands.Data;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.GlobalMap.MapView.Other
{
	/// <summary>
	/// Кнопки для новой передвигающейся карты, так как Unity ui не перетаскивает
	/// </summary>
	[RequireComponent(typeof(BoxCollider2D))]
	public class UIMapButton : MonoBehaviour
	{
		public UIMapButton()
		{
		}

		protected Action _callback;
		protected Action<string> _callbackWithUid;
		protected Action<Index> _callbackWithIndex;
		protected Action<int> _callbackWithId;
		
		/// <summary>
		/// Defaults to an empty delegate so it can be invoked without a null check; Unlisten
		/// restores that default.
		/// </summary>
		protected Action<bool> _press = delegate { };

		protected string _uid;
		protected int _id;
		protected Index _index;

		private Vector3 _clickPoint;

		protected float _beginScale;
		protected const float PRESS_TIME = 0.3f;

		private void Start()
		{
			// Only x is cached, and release restores a uniform scale from it.
			_beginScale = transform.localScale.x;
		}

		public virtual void Listen(Action click)
		{
			_callback = click;
		}

		public virtual void Listen(Action<string> click, string uid)
		{
			_callbackWithUid = click;
			_uid = uid;
		}
		
		public virtual void Listen(Action<Index> click, Index index)
		{
			_callbackWithIndex = click;
			_index = index;
		}

		public virtual void Listen(Action<int> click, int uid)
		{
			_callbackWithId = click;
			_id = uid;
		}

		public virtual void Listen(Action click, Action<bool> press)
		{
			_callback = click;
			_press = press;
		}

		public virtual void Unlisten()
		{
			_callback = null;
			_callbackWithId = null;
			_callbackWithIndex = null;
			_callbackWithUid = null;
			_press = delegate { };
		}

		private void OnMouseDown()
		{
			_press(true);
			if (IsListen())
			{
				transform.DOScale(_beginScale * 0.95f, PRESS_TIME);
			}

			_clickPoint = Input.mousePosition;
		}


		private void OnMouseUp()
		{
			_press(false);
			if (IsListen())
			{
				transform.DOScale(_beginScale, PRESS_TIME).OnComplete(OnPointerClick);
			}

			float distance = Mathf.Abs((_clickPoint - Input.mousePosition).magnitude);

			// More than 15 pixels between press and release counts as a drag and fires nothing.
			if (distance > 15)
			{
				//drag
				return;
			}

			Click();
		}

		private bool IsListen()
		{
			return _callback != null || _callbackWithUid != null
			                         || _callbackWithId != null || _callbackWithIndex != null;
		}

		private void Click()
		{
			// No callback runs while UISimpleButton.IsPressed is true.
			if (UISimpleButton.IsPressed)
			{
				return;
			}

			if (_callback != null)
			{
				_callback();
			}

			if (_callbackWithUid != null)
			{
				_callbackWithUid(_uid);
			}

			if (_callbackWithId != null)
			{
				_callbackWithId(_id);
			}
			
			if (_callbackWithIndex != null)
			{
				_callbackWithIndex(_index);
			}
		}
		
		
		
		private void OnPointerClick()
		{
		}

	}
}
