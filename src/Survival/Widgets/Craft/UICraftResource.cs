/*
 * Shows one crafting ingredient as icon, background and a have/need label, marking any shortfall
 * in red.
 */
using Acme.Helpers;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.Craft
{
    public class UICraftResource : MonoBehaviour
    {
        [SerializeField] private Image _icon;
        [SerializeField] private Image _background;
        [SerializeField] private Text _label;

        /// <summary>
        /// Reactivates the object in case it was hidden. With require 5 and total 3, the icon drops
        /// to 70% alpha and the label shows a red "3" followed by "/5". Total equal to require
        /// counts as enough.
        /// </summary>
        public void Set(string sprite, string background, int require, int total)
        {
            GameObjectHelpers.Activate(gameObject);
            Other.UISupport.UISupport.SetSprite(_icon, sprite);
            _background.enabled = true;
            Other.UISupport.UISupport.SetSprite(_background, background);
            
            if (require > total)
            {
                _icon.color = new Color(1f, 1f, 1f, 0.7f);
                _label.text = "<color=#ff0000ff>" + total + "</color>/" + require;
            }
            else
            {
                _icon.color = Color.white;
                _label.text = total + "/" + require;
            }
        }
        
        /// <summary>
        /// Makes the icon fully transparent and hides the background without deactivating the
        /// object, so the slot keeps its layout space.
        /// </summary>
        public void ShowEmpty()
        {
            _icon.color = new Color(1f, 1f, 1f, 0f);
            _background.enabled = false;
            _label.text = string.Empty;
        }
    }
}
