/*
 * Incoming-call widget with a caller icon and a take-call button. It sets the icon but has no name
 * text.
 */
using System;
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Other.UISupport;

namespace Dialogs.Views
{
    public class DialogTelephone : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        
        [SerializeField]
        private UISimpleButton _takeCall;

        public void Listen(System.Action onTakeCall)
        {
            // The callback fires when the take-call button is used.
            _takeCall.Listen(onTakeCall);
        }

        public void Unlisten()
        {
            _takeCall.Unlisten();
        }
        
        public void Show(string icon)
        {
            // The icon is looked up by sprite name.
            Other.UISupport.UISupport.SetSprite(_icon, icon);
        }
    }
}
