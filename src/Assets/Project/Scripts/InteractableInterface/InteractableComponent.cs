/*
 * A UI element that reports pointer clicks to one registered callback as a pair of window path and
 * component uid. Its inspector fields supply the uid, highlight mode, view type, forced hand
 * direction and shadow and parent flags, which the interactable system reads through the
 * interface. Select and Deselect are empty here. Listen sets the callback and Unlisten clears it,
 * and a click while no callback is set is ignored.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
	public class InteractableComponent : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		[SerializeField] private string _uid;
		[SerializeField] private bool _isCustomizedHighlited;
		[SerializeField] private InteractableViewType _type;
		[SerializeField] private InteractableHandForcedDirection _forcedDirection;
		[SerializeField] private bool _withParentShadow;
		[SerializeField] private bool _parentUp;
		private Transform _parent;

		private bool _isDown;

		private Action<string, string> _onPress;
		
		#region IInteractableComponent implementation
		public string ComponentUid => _uid;
		/// <summary>
		/// Assigned from outside by ComponentData when the window tree is built, so it stays null
		/// until then.
		/// </summary>
		public string Path { get; set; }
		public bool IsCustomizedSelect => _isCustomizedHighlited;
		public InteractableHandForcedDirection ForcedDirection => _forcedDirection;
		public bool WithShadow { get { return _withParentShadow; } set { _withParentShadow = value; } }
		public bool ParentUp => _parentUp;
		public InteractableViewType Type => _type;

		public bool IsSelected { get; set; }

		/// <summary>
		/// Holds a single callback, and a second call replaces the first.
		/// </summary>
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
		#endregion
		
		public void OnPointerClick(PointerEventData eventData)
		{
			OnPress();
		}

		private void OnPress()
		{
			// Clicks before Listen or after Unlisten end here without effect.
			if (_onPress == null)
			{
				return;
			}
			
			_onPress.Invoke(Path, ComponentUid);
		}
		
		public void SetDirection(InteractableHandForcedDirection direction)
		{
			_forcedDirection = direction;
		}
	}
}
