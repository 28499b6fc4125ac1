/*
 * Hint popup with one HintStatusObject per direction. Show activates the bubble matching the
 * direction, fills its localized texts and moves it to the given point. After the end of the frame
 * it resizes the bubble and animates it in. It closes after 5 s or on a left mouse press, waits
 * for the animator state's length, then calls the close callback.
 */
using System;
using System.Collections;
using Acme.Localization.Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Views.HintStatus
{
	public class HintStatusView : UIView.SlidingWindowPrefab
	{
		public enum HintType
		{
			Status,
			Item
		}

		/// <summary>
		/// The index equals the HintDirection value, so the order must be Under, Above, Left,
		/// Right.
		/// </summary>
		[SerializeField]
		private HintStatusObject[] _hints;

		[Inject]
		private LocalizationManager _localization;

		private Animator _animator;

		private Action _close;

		private int _direction;

		private bool _isWait;

		public void Show(Vector3 point, string uid, HintStatusManager.HintDirection direction, Action close, HintType type)
		{
			RectTransform component = GetComponent<RectTransform>();
			component.offsetMax = new Vector2(0f, 0f);
			// Zero offsets make the rect match its anchors.
			component.offsetMin = new Vector2(0f, 0f);
			_direction = (int)direction;
			for (int i = 0; i < _hints.Length; i++)
			{
				if (_hints[i] != null)
				{
					_hints[i].gameObject.SetActive(_direction == i);
				}
			}
			// Moves the popup to the last sibling so it draws above the other UI elements.
			base.transform.SetAsLastSibling();
			// Stops the wait and close coroutines of a previous hint and snaps the animator to
			// Idle.
			Reset();
			_close = close;
			string header = string.Empty;
			string text = string.Empty;
			switch (type)
			{
			case HintType.Status:
				try
				{
					header = _localization.Get("Hint.Header", uid, false);
					text = _localization.Get("Hint.Text", uid, false);
				}
				catch (Exception ex)
				{
					Debug.LogErrorFormat("[{0}]|\nLocalization problem in {1} prefab!\nMaybe {2}.{4} does not exist\n\tor {3}.{4} does not exist\n\n{5}", GetType(), base.name, uid, uid, uid, ex.Message);
				}
				break;
			case HintType.Item:
				header = _localization.Get(uid, "Name", false);
				text = _localization.Get(uid, "Description", false);
				break;
			default:
				throw new ArgumentOutOfRangeException("type", type, null);
			}
			_hints[_direction].SetTexts(header, text);
			base.transform.position = point;
			StartCoroutine(Begin());
		}

		private void Reset()
		{
			StopAllCoroutines();
			GetAnimator();
			_animator.Play("Idle");
		}

		private IEnumerator Begin()
		{
			// Waits until the end of the frame so the layout reflects the new text before Resize
			// measures it.
			yield return new WaitForEndOfFrame();
			Resize();
			GetAnimator();
			_animator.SetBool("visible", true);
			_isWait = true;
			StartCoroutine(Wait());
			yield return null;
		}

		private void Resize()
		{
			_hints[_direction].Resize();
		}

		private IEnumerator Wait()
		{
			yield return new WaitForSeconds(5f);
			StartCoroutine(Close());
		}

		private IEnumerator Close()
		{
			_isWait = false;
			GetAnimator();
			_animator.SetBool("visible", false);
			yield return new WaitForSeconds(_animator.GetCurrentAnimatorStateInfo(0).length);
			_close();
		}

		private void GetAnimator()
		{
			_animator = _hints[_direction].GetAnimator();
		}

		private void Update()
		{
			// _isWait is cleared when closing starts, so further presses do not restart the close.
			if (_isWait && Input.GetMouseButton(0))
			{
				StopAllCoroutines();
				StartCoroutine(Close());
			}
		}
	}
}
