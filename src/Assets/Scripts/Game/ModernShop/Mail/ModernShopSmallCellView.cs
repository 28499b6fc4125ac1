/*
 * A small cell with an icon and a count. The count text is blank when the first quantity is zero
 * or less.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace.ModernShop
{
    public class ModernShopSmallCellView : ModernShopBaseCellView
    {
        [SerializeField] private Image _image;
        [SerializeField] private Text _counter;
        
        protected override void Set(Data data)
        {
            UISupport.SetSprite(_image, data.Icon);

            _counter.text = data.Quantity[0] > 0 ? data.Quantity[0].ToString() : string.Empty;
        }
    }
}
