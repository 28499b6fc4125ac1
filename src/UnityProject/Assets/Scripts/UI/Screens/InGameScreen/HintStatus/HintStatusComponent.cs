/*
 * Makes a UI element tappable so that it opens the shared hint popup through HintStatusManager. A
 * button is added at runtime. The hint is placed at _point plus _shift, and it is an item hint
 * when an upgradable result slot is present and a status hint otherwise. IShowNow is set on tap
 * and cleared by the manager's close callback.
 */
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Cells_Controllers;
using UnityEngine;
using Zenject;

namespace Survival.Views.HintStatus
{
	public class HintStatusComponent : MonoBehaviour
	{
		[SerializeField]
		private string _uid;

		[SerializeField]
		private Transform _point;

		private Vector3 _shift;

		[SerializeField]
		private HintStatusManager.HintDirection _direction;

		private UISimpleButton _button;

		private UIDragItemCell _cell;

		private UIUpgradableResultSlot _slot;

		[HideInInspector]
		public bool IShowNow;

		[Inject]
		private readonly HintStatusManager _hintStatusManager;

		private void Awake()
		{
			_button = base.gameObject.AddComponent<UISimpleButton>();
			_cell = GetComponent<UIDragItemCell>();
			_slot = GetComponent<UIUpgradableResultSlot>();
			_button.Listen(Click);
		}

		private void Click()
		{
			// A drag cell that currently holds an item does not open a hint.
			if (_cell != null && _cell.IsItem())
			{
				return;
			}
			HintStatusView.HintType type = ((!(_slot == null)) ? HintStatusView.HintType.Item : HintStatusView.HintType.Status);
			IShowNow = true;
			HintStatusManager hintStatusManager = _hintStatusManager;
			if (!(hintStatusManager == null))
			{
				hintStatusManager.Show(_point.position + _shift, _uid, _direction, type, CloseHint);
			}
		}

		private void CloseHint()
		{
			IShowNow = false;
		}

		/// <summary>
		/// Disabling this element closes whatever hint is open, not only its own.
		/// </summary>
		private void OnDisable()
		{
			HintStatusManager hintStatusManager = _hintStatusManager;
			if (!(hintStatusManager == null))
			{
				hintStatusManager.Close();
			}
		}

		/// <summary>
		/// _shift is not serialized, so it stays zero unless this method sets it.
		/// </summary>
		public void Set(string uid, Transform point, Vector3 shift, HintStatusManager.HintDirection direction)
		{
			_uid = uid;
			_point = point;
			_shift = shift;
			_direction = direction;
		}

		public void SetUid(string uid)
		{
			_uid = uid;
		}
	}
}
