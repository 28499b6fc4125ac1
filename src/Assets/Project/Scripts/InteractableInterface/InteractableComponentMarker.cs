/*
 * Wraps a marker for the interactable system. The uid comes from the bound Marker's SupportUid.
 * Selecting it forces the marker to stay visible and shows the square or circle highlight chosen
 * by InteractableType, not by the fixed Type property. Deselect hides both highlights and drops
 * the forced visibility unless IsAlwaysSelect or IsSelect is set. SetComponentUid(Marker) must run
 * before ComponentUid is read.
 */
using System;
using InteractableInterface.Interfaces;
using InteractableInterface.Models;
using Markers.Models;
using UnityEngine;
using UnityEngine.EventSystems;

namespace InteractableInterface.StandartView
{
	public class InteractableComponentMarker : MonoBehaviour, IInteractableComponent, IPointerClickHandler
	{
		[SerializeField] private string _uid;
		[SerializeField] private GameObject _viewSquare;
		[SerializeField] private GameObject _viewCircle;

		[HideInInspector] public bool IsAlwaysSelect;
		[HideInInspector] public bool IsSelect;

		private Marker _marker;
		[HideInInspector] public InteractableViewType InteractableType;
		
		public string ComponentUid => _marker.SupportUid;
		public string Path { get; set; }
		public bool IsCustomizedSelect => true;
		public InteractableViewType Type => InteractableViewType.Square;
		public InteractableHandForcedDirection ForcedDirection => InteractableHandForcedDirection.None;
		public bool ParentUp { get; }
		public bool WithShadow { get { return false; } set { } }
		public bool IsSelected { get; set; }
		
		private Action<string, string> _onPress;

		//----------------------------------------------------------------------------------------------------------//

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
			if (this == null || gameObject == null)
			{
				return;
			}

			// The square and circle views are switched independently, so any InteractableType
			// other than these two leaves both hidden while the marker is still forced visible.
			_marker.IsAlwaysVisible = true;

			_viewSquare.SetActive(InteractableType == InteractableViewType.Square);
			_viewCircle.SetActive(InteractableType == InteractableViewType.Circle);
		}
		
		public void Deselect()
		{
			if (_marker == null)
			{
				return;
			}

			if (IsAlwaysSelect || IsSelect)
			{
				return;
			}

			_viewSquare.SetActive(false);
			_viewCircle.SetActive(false);
			_marker.IsAlwaysVisible = false;
		}

		public void SetComponentUid(string uid)
		{
			_uid = uid;
		}
		
		public void SetComponentUid(Marker marker)
		{
			_marker = marker;
			_uid = ComponentUid;
		}
		
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_onPress != null)
			{
				_onPress.Invoke(Path, ComponentUid);
				
				// A click consumes the one-off IsSelect flag: it is cleared and the highlight
				// removed, unless IsAlwaysSelect keeps it shown.
				if (IsSelect)
				{
					IsSelect = false;
					Deselect();
				}
			}
		}
		
		private void OnEnable()
		{
			// On re-enable the view is rebuilt from the flags: either selection flag shows the
			// highlight, and otherwise Deselect hides it.
			if (IsSelected || IsSelect)
			{
				Select();
			}
			else
			{
				Deselect();
			}
		}
	}
}
