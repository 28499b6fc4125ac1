using Acme.Gui.Abstractions;
using Acme.Localization;
using Acme.Localization.Controllers;
using Acme.Sound;
using Acme.Snd;
using Navigation;
using Other.UISupport;
using Scenes;
using Things;
using Things.Accounts;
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
