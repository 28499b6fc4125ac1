/*
 * Popup with optional close and ok buttons that moves itself under the scene's UIHudController in
 * Start. Listen and Unlisten skip any button field that is unassigned, so the class works with
 * prefabs that lack one of the buttons.
 */
using Acme.Gui;
using Acme.Gui.Abstractions;
using System;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views.UIView
{
    public class UIPopupWindow1Button : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;

        [SerializeField]
        private UISimpleButton _ok;

        private void Start()
        {
            Debug.Log("Survival.Views.UIView----UIPopupWindow1Button.Start=========>   " + gameObject.name);

            // ToControl is virtual, so a subclass can override where the popup attaches.
            ToControl();
        }

        protected virtual void ToControl()
        {
            // Needs an active UIHudController in the loaded scene. Assigning transform.parent
            // keeps the popup's world position.
            transform.parent =
                FindObjectOfType <UIHudController>().transform;
        }
        public void Listen(Action onClose , Action onOk)
        {
            if (_close != null)
            {
                _close.Listen(onClose);
                // The base close hook is bound only when a close button exists.
                ListenClose(onClose);
            }
           
            if (_ok != null)
            {
                _ok.Listen(onOk);
            }  
        }

        public override void Unlisten()
        {
            if (_close != null)
            {
                _close.Unlisten();
            }

            if (_ok != null)
            {
                _ok.Unlisten();
            } 
        }
    }
}
