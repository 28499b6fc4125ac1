/*
 * A clickable UI element with a fixed square view, no forced direction and no shadow, which
 * reports clicks as window path and component uid like the other interactable components. It adds
 * a second callback that receives the uid whenever IsSelected is set to true. Setting IsSelected
 * to false does not call it. The WithShadow setter discards its value.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentBelt : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		#region InspectorField

		[SerializeField] private string _uid;
		[SerializeField] private bool _isCustomizedHighlited;

		#endregion

		private Transform _parent;
		private bool _isSelect;

		[Inject] private Signals.UnregisterInteractable _unregister;

		public string ComponentUid => _uid;
		public string Path { get; set; }
		public bool IsCustomizedSelect => _isCustomizedHighlited;
		public InteractableViewType Type => InteractableViewType.Square;
		public InteractableHandForcedDirection ForcedDirection => InteractableHandForcedDirection.None;
		public bool ParentUp { get; }
		public bool WithShadow { get { return false; } set { } }
		public bool IsSelected
		{
			get { return _isSelect; }
			set
			{
				_isSelect = value;
				
				// Only a true value fires the callback, and it fires again on each repeated true
				// assignment.
				if (_isSelect)
				{
					_onSelect?.Invoke(ComponentUid);
				}
			}
		}
		
		private Action<string, string> _onPress;
		private Action<string> _onSelect;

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
			
		}
		
		public void Deselect()
		{
			
		}

		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}
		
		/// <summary>
		/// The overload is chosen by argument type: an Action&lt;string&gt; lands here, and an
		/// Action&lt;string, string&gt; goes to the press Listen.
		/// </summary>
		public void Listen(Action<string> onSelect)
		{
			_onSelect = onSelect;
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_onPress != null)
			{
				_onPress.Invoke(Path, ComponentUid);
			}
		}
	}
}
