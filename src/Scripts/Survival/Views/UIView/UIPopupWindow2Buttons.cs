/*
 * Popup window with close, cancel and OK buttons. Listen binds one callback to each button and
 * also hands the close callback to the inherited ListenClose. Unlisten releases all three buttons.
 */
using System;
using Other.UISupport;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIPopupWindow2Buttons : SlidingWindowPrefab
    {
        [SerializeField]
        protected UISimpleButton _close;
        [SerializeField]
        protected UISimpleButton _cancel;
        [SerializeField]
        protected UISimpleButton _ok;


        public virtual void Listen (Action onClose, Action onCancel, Action onOk)
        {
            Debug.Log("Survival.Views.UIView----UIPopupWindow2Buttons.Listen=========>   "+this.gameObject.name);
            _close.Listen(onClose);
            // onClose is registered twice: once on the close button and once with the base window
            // through ListenClose.
            ListenClose (onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
        }


        public override void Unlisten ()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
