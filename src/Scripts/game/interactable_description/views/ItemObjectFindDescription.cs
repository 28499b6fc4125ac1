/*
 * Description entry that caches an item's uid and icon as plain strings, so it can also be filled
 * without an Item. A click fires DescriptionClick with this view only while a name is set.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Things.Models;
using InteractableDescription.Enums;
using InteractableDescription.Signals;
using Utils;
using Zenject;

namespace InteractableDescription.Views
{
    public class ItemObjectFindDescription : Test.BaseObjectDescription, IPointerClickHandler
    {
        #pragma warning disable CS0649

        [SerializeField] string _uid = default;
        [Inject] private DescriptionClick _onClick;

        #pragma warning restore CS0649


        private ObjectDescriptionType       _type = ObjectDescriptionType.ItemFind;
        private string                      _name = string.Empty;
        private string                      _icon = string.Empty;



        public override ObjectDescriptionType Type => ObjectDescriptionType.ItemFind;

        public override string Name
        {
            get
            {
                return _name;
            }
        }

        public override string Icon
        {
            get
            {
                return _icon;
            }
        }

        private void Awake()
        {
            // Overwrites the serialized _uid with the cached name, which is empty unless SetItem
            // ran before Awake.
            _uid = Name;
        }

        public void SetItem(Item item)
        {
            // A null item clears both strings, which also turns clicks off.
            if (item == null)
            {
                _name = string.Empty;
                _icon = string.Empty;
            }
            else
            {
                _name = item.Uid.Uid;
                _icon = item.Icon;
            }

            // _uid mirrors _name in both overloads.
            _uid = _name;
        }

        public void SetItem(string n, string icon)
        {
            _uid  = n;
            _name = n;
            _icon = icon;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // An empty name stops the click here. The null-conditional Fire below makes a missing
            // injection do nothing instead of throwing.
            if (_name == string.Empty) return;

            _onClick?.Fire(this);
        }
    }
}
