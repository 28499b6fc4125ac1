/*
 * Fills one cell row from a Cell: the thing's icon, its quantity, and the name and color passed
 * in. Clear blanks the row.
 */
using Containers.Models;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace DropContainers.Panels
{
    // One cell of a closed drop container: the icon, count and name of an item that may be inside.
    public class UIDropContainerCell : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Text _amount;
        [SerializeField] private Text _name;

        public void Set(Cell cell, string name, Color color)
        {
            // A null cell and an empty cell are treated alike: the icon is hidden and no count is
            // shown.
            var thing = cell == null ? null : cell.Thing;
            _icon.enabled = thing != null;
            if (thing != null)
            {
                _icon.SetSprite(thing.Icon);
            }

            // A count is shown only above 1, so a single item shows no number.
            _amount.text = thing != null && cell.Quantity > 1 ? cell.Quantity.ToString() : string.Empty;
            _name.text = name;
            _name.color = color;
        }

        public void Clear()
        {
            _icon.enabled = false;
            // The sprite is also dropped so a reused row cannot flash the old icon when it is
            // enabled again.
            _icon.sprite = null;
            _amount.text = string.Empty;
            _name.text = string.Empty;
        }
    }
}
