/*
 * Generic purchase popup. Open copies the icon, quantity and the big-icon, money and super-box
 * flags from a PurchasePopupValue straight into the view, and the view's close callback fires
 * OnBack. PurchasePopupValue is a plain carrier whose three constructors differ only in which
 * fields the caller sets.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Views.UIView;
using UnityEngine;
using Zenject;

namespace Survival.Windows
{
    using Acme.Gui.Signals;

    public class PurchasePopupManager : AbstractWindowManager, IOpen<PurchasePopupManager.PurchasePopupValue>, IPopUp
    {
        private readonly UIPurchasePopup _view;
        private readonly OnBack _onBack;

        public PurchasePopupManager(UIPurchasePopup view, OnBack onBack) : base(view)
        {
            _view = view;
            _onBack = onBack;
            Debug.Log("Survival.Windows---PurchasePopupManager=======>  " + _view.name);
        }

        public override void Listen()
        {
            _view.Listen(OnClose);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }
        
        public void Open(PurchasePopupValue value)
        {
            Debug.Log("Survival.Windows---PurchasePopupManager=======>  " + _view.name);

            // Values go straight to the view; nothing is kept on the manager.
            _view.SetIcon(value.Icon, value.Quantity, value.IsBigIcon, value.IsMoney, value.IsSuperBox);
        }
        
        private void OnClose()
        {
            _onBack.Fire();
        }

        /// <summary>
        /// Plain carrier read once by Open; fields are public and can be changed after
        /// construction.
        /// </summary>
        public class PurchasePopupValue
        {
            public bool IsMoney;
            public bool IsBigIcon;
            public string Icon;
            public int Quantity;
            public bool IsSuperBox;
            
            /// <summary>
            /// Shortest form: IsSuperBox is false and Quantity 0, so the view receives a zero
            /// quantity.
            /// </summary>
            public PurchasePopupValue(bool isMoney, bool isBigIcon, string icon)
            {
                IsMoney = isMoney;
                IsBigIcon = isBigIcon;
                Icon = icon;
                IsSuperBox = false;
                Quantity = 0;
            }

            /// <summary>
            /// Adds the super-box flag; Quantity still stays 0.
            /// </summary>
            public PurchasePopupValue(bool isMoney, bool isBigIcon, string icon, bool isSuperbox)
            {
                IsMoney = isMoney;
                IsBigIcon = isBigIcon;
                Icon = icon;
                IsSuperBox = isSuperbox;
                Quantity = 0;
            }
            
            /// <summary>
            /// Full form, used by SuperboxReceivePrizeManager.OnTake with IsSuperBox true and the
            /// won quantity.
            /// </summary>
            public PurchasePopupValue(bool isMoney, bool isBigIcon, string icon, bool isSuperbox, int quantity)
            {
                IsMoney = isMoney;
                IsBigIcon = isBigIcon;
                Icon = icon;
                IsSuperBox = isSuperbox;
                Quantity = quantity;
            }
        }
    }
}
