/*
 * Alert popup that also shows an item icon on a background; SetIcon passes each sprite name, with
 * its Image, to UISupport.SetSprite.
 */
using Acme.Gui.Abstractions;
using Acme.Localization;
using Acme.Localization.Controllers;
using Other.UISupport;
using Things;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Survival.Views.UIView
{
    public class UIItemFindOnMapPopup : UIAlertPopup
    {
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _background;

        public void SetIcon(string icon, string background)
        {
            UISupport.SetSprite(_icon, icon);
            UISupport.SetSprite(_background, background);
        }
    }
}
