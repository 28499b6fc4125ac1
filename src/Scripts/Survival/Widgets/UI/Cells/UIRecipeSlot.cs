/*
 * Recipe list entry showing an icon and a name; a click reports the index given to Listen, and
 * Select or Deselect toggle the selection image.
 */
using System;
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Survival.Widgets
{
    public class UIRecipeSlot : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _selection;
        [SerializeField] private Text _name;

        private int _index;
        private Action<int> _onSelect;
        
        public void Set(string header, string icon)
        {
            _icon.SetSprite(icon);
            _name.text = header;
        }

        public void Listen(int index, Action<int> onSelect)
        {
            this._index = index;
            // Replaces any previous callback rather than adding to it.
            this._onSelect = onSelect;
        }

        public void Unlisten()
        {
            _onSelect = null;
        }

        public void Select()
        {
            _selection.Activate();
        }

        public void Deselect()
        {
            _selection.Deactivate();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // With no listener, or after Unlisten, a click does nothing.
            _onSelect?.Invoke(_index);
        }
    }
}
