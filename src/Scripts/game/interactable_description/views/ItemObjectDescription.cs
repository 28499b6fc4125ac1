/*
 * Wraps an Item as a clickable description entry. Name and Icon are read from the current item. A
 * pointer click fires the injected DescriptionClick signal with this view, unless no item is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Things.Models;
using Other.UISupport;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using Zenject;


namespace InteractableDescription.Views
{
	public class ItemObjectDescription : Test.BaseObjectDescription, IPointerClickHandler
	{
		#pragma warning disable CS0649

		[SerializeField] string _name = default;

		#pragma warning restore CS0649

		private ObjectDescriptionType _type = ObjectDescriptionType.Item;	
		protected Item _item = default;
		[Inject] protected DescriptionClick _onClick;
		


		public override ObjectDescriptionType Type => ObjectDescriptionType.Item;

		private void Awake()
		{
			// Copies the derived name into the serialized field. At Awake this is the empty string
			// unless SetItem already ran.
			_name = Name;
		}

		public override string Name
		{
			get
			{
				return _item != null ? _item.Uid.Uid : string.Empty;
			}
		}

		public override string Icon
		{
			get
			{
				return _item != null ? _item.Icon : string.Empty;
			}
		}

		public void SetItem(Item item)
		{
			_item = item;
		}

		/// <summary>
		/// Virtual so subclasses can replace the tap behavior and still reach Click.
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Click();
		}

		protected void Click()
		{
			// This guard also covers the long-press path, so an entry without an item never fires
			// the signal.
			if (_item == null) return;
			_onClick.Fire(this);
		}
	}
}
