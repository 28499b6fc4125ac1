/*
 * Shows an icon and a button label taken from Data. The button sprite is grey when Data.Enabled is
 * false and green otherwise.
 */
using DefaultNamespace.ModernShop;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace ModernShop.Cells
{
    public class ModernShopAppwallCellView : ModernShopBaseCellView
    {   
        [SerializeField] private Image _icon;
        [SerializeField] private Text _buttonText;
        [SerializeField] private Image _imageButton;
        
        protected override void Set(Data data)
        {
            UISupport.SetSprite(_icon, data.Icon);
            _buttonText.text = data.ButtonName.ToUpper();
            _imageButton.sprite = UIAtlases.GetSprite(!data.Enabled ? "GrayInactive2" : "GreenButton");
        }
    }
}
