/*
 * Incoming-call screen showing the caller's icon and localized name, with a take-call button.
 * DialogWindowView.ShowTelephone fills it.
 */
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Other.UISupport;

namespace Dialogs.Views
{
    public class TelephonePanel : MonoBehaviour
    {
        [SerializeField]
        private Image _icon;
        
        [SerializeField]
        private Text _name;
        
        [SerializeField]
        private UISimpleButton _takeCall;

        public void Listen(System.Action onTakeCall)
        {
            // The callback is DialogWindowManager's TakeCall, passed in through
            // DialogWindowView.Listen.
            _takeCall.Listen(onTakeCall);
        }

        public void Unlisten()
        {
            _takeCall.Unlisten();
        }
        
        public void Show(string icon, string name)
        {
            // The icon comes from the caller's Icon sprite name, and the name is already localized
            // by the caller of Show.
            Other.UISupport.UISupport.SetSprite(_icon, icon);
            _name.text = name;
        }
    }
}
