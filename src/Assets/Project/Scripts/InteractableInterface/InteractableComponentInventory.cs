/*
 * An inventory slot that is not clicked through the event system: callers invoke OnClick
 * themselves. Select moves a shared, injected selector object from this slot's position toward a
 * target transform. Set must supply the uid and target before Select runs. OnStart then copies
 * ComponentUid and Path into private fields, and OnClick reports those copies, so values changed
 * after OnStart are not reported.
 */
using System;
using DG.Tweening;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using UnityEngine;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentInventory : MonoBehaviour, IInteractableComponent
	{
		#region InspectorField

		private Transform _target;

		private Transform _parent;

		[Inject] private Signals.UnregisterInteractable _unregister;
		[Inject] private InteractableSelecterInventory _selecterInventory;

		#endregion


		public System.Action<string, string> _onPress;

		public string ComponentUid
		{
			get;
			private set;
		}

		public string Path { get; set; }

		public bool IsCustomizedSelect => true;
		public InteractableViewType Type => InteractableViewType.Square;
		public InteractableHandForcedDirection ForcedDirection => InteractableHandForcedDirection.None;

		private string _uid;
		private string _path;
		public bool ParentUp { get; }

		public bool WithShadow
		{
			get { return false; }
			set { }
		}

		public bool IsSelected { get; set; }

		public void Listen(Action<string, string> onPress)
		{
			_onPress = onPress;
		}

		public void Unlisten()
		{
			_onPress = null;
		}

		public void Select()
		{
			Debug.Log("[InteractableSelecteInventory] Select");
			_selecterInventory.gameObject.SetActive(true);
			// Stopping any running tween on the selector before snapping it to this slot means a
			// newer Select takes over the animation instead of competing with an older one.
			_selecterInventory.transform.DOKill();
			_selecterInventory.transform.position = transform.position;

			// The move takes 2 seconds with an OutCubic ease toward the target given to Set.
			_selecterInventory.transform.DOMove(_target.position, 2).SetEase(Ease.OutCubic).OnComplete(Select);
		}

		public void Deselect()
		{
			Debug.Log("[InteractableSelecteInventory] Deselect");
			_selecterInventory.transform.DOKill();
			_selecterInventory.gameObject.SetActive(false);
		}

		public void SetComponentUid(string uid)
		{

		}


		public void Set(string uid, Transform target)
		{
			ComponentUid = uid;
			_target = target;
		}

		internal void OnStart()
		{
			_uid = ComponentUid;
			_path = Path;
		}

		public void OnClick()
		{
			if (_onPress != null)
			{
				_onPress.Invoke(_path, _uid);
			}
		}
	}
}
