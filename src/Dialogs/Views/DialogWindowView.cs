/*
 * Sliding dialog window holding a left dialog panel, a right dialog panel and a telephone panel,
 * and showing exactly one of them at a time. Both dialog panels send continue and close to the
 * same callbacks, so DialogWindowManager does not need to know which side was used.
 */
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Helpers;
using Spreadsheets.Stepables;
using Survival.Signals;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using UnityEngine;
using Zenject;
using System;
using UnityEngine.UI;

namespace Dialogs.Views
{
    public class DialogWindowView : SlidingWindowPrefab
    {
        [SerializeField]
        private DialogPanel _leftPanel;
        
        [SerializeField]
        private DialogPanel _rightPanel;
        
        [SerializeField]
        private TelephonePanel _telephone;

        public void Listen(Action onContinue, Action onClose, Action onTakeCall)
        {
            _leftPanel.Listen(onContinue, onClose);
            _rightPanel.Listen(onContinue, onClose);
            _telephone.Listen(onTakeCall);
        }

        public override void Unlisten()
        {
            _leftPanel.Unlisten();
            _rightPanel.Unlisten();
            _telephone.Unlisten();
        }

        public void ShowPanel(string portrait, string name, string text, bool isLeft, bool isLast)
        {
            // The phone screen is hidden first, because after a call is accepted the first phrase
            // replaces it.
            _telephone.Deactivate();
            if (isLeft)
            {
                // The chosen side is activated and filled, and the opposite side is hidden, so
                // only one speaker panel is visible.
                _leftPanel.Activate();
                _leftPanel.ShowPanel(portrait, name, text, isLast);
                _rightPanel.Deactivate();
            }
            else
            {
                _rightPanel.Activate();
                _rightPanel.ShowPanel(portrait, name, text, isLast);
                _leftPanel.Deactivate();
            }
        }

        public void ShowTelephone(string icon, string name)
        {   
            // Both speaker panels are hidden so the call screen stands alone until TakeCall.
            _leftPanel.Deactivate();
            _rightPanel.Deactivate();
            _telephone.Activate();
            _telephone.Show(icon, name);
        }
    }
}
