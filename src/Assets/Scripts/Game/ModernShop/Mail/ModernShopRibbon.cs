/*
 * A colored label on a cell. It is hidden for TypeRibbon.None, and otherwise shows the enum name
 * in upper case on the color that ModernShopData gives for it.
 */
using DefaultNamespace.ModernShop;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace ModernShop.Cells
{
    public class ModernShopRibbon : MonoBehaviour
    {
        private Image _image;
        private Text _text;

        [Inject] private ModernShopData _data;
        
        public void Set(TypeRibbon typeRibbon)
        {
            var color = _data.GetRibbonColor(typeRibbon);
            gameObject.SetActive(typeRibbon != TypeRibbon.None);
            if (typeRibbon == TypeRibbon.None) return;
            // The Image and Text are looked up once on first use; GetComponentInChildren also
            // checks this object itself.
            if (_image == null) _image = GetComponentInChildren<Image>();
            if (_text == null) _text = GetComponentInChildren<Text>();
            _image.color = color;
            _text.text = typeRibbon.ToString().ToUpper();
        }
    }
}
