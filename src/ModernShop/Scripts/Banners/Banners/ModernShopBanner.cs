/*
 * Shop banner that reports its Type through one click callback: Listen stores the callback and
 * wires the assigned button to OnClick, and OnDestroy removes that button listener.
 */
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace DefaultNamespace.ModernShop.Banners
{
    public class ModernShopBanner : MonoBehaviour
    {
        public ModernShopBannerType Type;
        
        [SerializeField] protected UISimpleButton _button;

        private Action<ModernShopBannerType> _click;

        public virtual void Listen(Action<ModernShopBannerType> onClick)
        {
            _click = onClick;

            if (_button == null)
                return;
            
            _button.Listen(OnClick);
        }

        private void OnClick()
        {
            if (_click == null)
                return;
            
            // Passes the banner's current Type, so changing Type after Listen changes what the
            // handler receives.
            _click(Type);
        }

        private void OnDestroy()
        {
            if (_button == null)
                return;
            
            _button.Unlisten();
        }
    }
}
