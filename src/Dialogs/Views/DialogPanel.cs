/*
 * One side of the dialog window, showing a speaker's portrait, name and line. It shows a continue
 * button for every phrase except the last, which gets a close button instead.
 */
using Acme.Localization.Controllers;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Acme.Helpers;

namespace Dialogs.Views
{
    public class DialogPanel : MonoBehaviour
    {
        [Inject]
        private LocalizationManager _localization;

        [SerializeField]
        private Image _portrait;
        
        [SerializeField]
        private Text _name;
        
        [SerializeField]
        private Text _text;

        [SerializeField]
        private UISimpleButton _continue;
        
        [SerializeField]
        private UISimpleButton _close;

        [SerializeField]
        private Text _closeText;

        public void Listen(System.Action onContinue, System.Action onClose)
        {
            // Both buttons call back into DialogWindowManager through DialogWindowView.
            _continue.Listen(onContinue);
            _close.Listen(onClose);
        }

        public void Unlisten()
        {
            _continue.Unlisten();
            _close.Unlisten();
        }

        public void ShowPanel(string portrait, string name, string text, bool isLast)
        {
            Other.UISupport.UISupport.SetSprite(_portrait, portrait);
            // The name text is optional, so a panel prefab without a name field still works.
            if (_name != null)
            {
                _name.text = name;
            }
            _text.text = text;
            // Exactly one of the two buttons is active: continue before the last phrase, close on
            // it.
            _continue.gameObject.SetActive(!isLast);
            _close.gameObject.SetActive(isLast);
        }
    }
}
