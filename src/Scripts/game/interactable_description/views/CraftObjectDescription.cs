/*
 * Turns a press held for _longTapTime seconds into one click. Pointer down records the time and
 * arms the flag, and pointer up disarms it. Update fires the inherited Click once the hold has
 * lasted long enough.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Things.Models;
using Other.UISupport;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using Zenject;

namespace InteractableDescription.Views
{
	public class CraftObjectDescription : ItemObjectDescription, IPointerDownHandler, IPointerUpHandler
	{
		private float _pressTime;
		private bool _needClick;

		[SerializeField] private float _longTapTime = 1.0f;



		/// <summary>
		/// This empty override means a quick tap does nothing; only the long hold clicks.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData) { }



		public void OnPointerDown(PointerEventData eventData)
		{
			_pressTime 	= Time.time;
			_needClick 	= true;
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			_needClick	= false;
		}



		private void Update()
		{
			// With _longTapTime 1.0 and a press at t=5.0, every frame before t=6.0 returns early.
			// The first frame at or after 6.0 clicks, and clearing the flag stops it from
			// repeating.
			if (_pressTime + _longTapTime > Time.time || _needClick == false)
				return;

			Click();
			_needClick = false;
		}
	}
}
