/*
 * A single-icon cell. Apart from the base fields, it only sets its sprite from Data.Icon.
 */
using DefaultNamespace.ModernShop;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace ModernShop.Cells
{
    public class ModernShopOneItemCellView : ModernShopBaseCellView
    {   
        [SerializeField] private  Image _icon;
        
        protected override void Set(Data data)
        {
            UISupport.SetSprite(_icon, data.Icon);
        }
    }
}
