/*
 * Renders the need-more-processes pop-up: a free/max counter, a question line, a description line,
 * and close, cancel and ok buttons. Localized strings come from an injected LocalizationManager.
 * The controller sets the texts and button state in Show and attaches its callbacks through
 * Listen.
 */
using System;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Views.UIView;
using Survival.Widgets.UI.Button;
using TMPro;
using Zenject;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using Text = UnityEngine.UI.Text;

namespace Survival.Controllers.Windows.NeedMore
{
    public class NeedMoreProcessesView : SlidingWindowPrefab, IPopUp
    {
        [SerializeField]
        protected UISimpleButton _close;
        [SerializeField]
        protected UISimpleButton _cancel;
        [SerializeField] 
        protected UISimpleButton _ok;
        [SerializeField]
        private Text _noProcesses;
        [SerializeField]
        private Text _counts;
        [SerializeField] 
        private Text _question;

        [Inject] 
        private LocalizationManager _localization;

        /// <summary>
        /// Writes the counter as "count/max". For example, 2 and 5 produce "2/5".
        /// </summary>
        public void SetParameters(int count, int max)
        {
            _counts.text = count + "/" + max;
        }

        public void ShowUpButton(bool show)
        {
            // When the cap cannot be raised, the ok button is hidden and the cancel button is
            // relabelled "OK", so it becomes the only way out. The question then uses the MaxMax
            // key.
            _ok.gameObject.SetActive(show);

            if (show)
            {
                _cancel.GetComponentInChildren<Text>().text = _localization.Get("Buttons", "Cancel").ToUpper();
                _question.text = _localization.Get("ProcessesWindow", "Question");
            }
            else
            {
                _cancel.GetComponentInChildren<Text>().text = "OK";
                _question.text = _localization.Get("ProcessesWindow", "MaxMax");
            }
            
        }

        public void ShowNoProcessesText(bool show, int current)
        {
            // When show is true the Description text is used as is. Otherwise Description2 is
            // shown with the free count appended after a space.
            _noProcesses.text = _localization.Get("ProcessesWindow", show ? "Description" : "Description2");
            if (!show)
            {
                _noProcesses.text += " " + current;
            }
        }

        public void Listen(Action onClose, Action onCancel, Action onOk)
        {
            _close.Listen(onClose);
            // The close button and the base window's own close hook both receive onClose.
            ListenClose(onClose);
            _cancel.Listen(onCancel);
            _ok.Listen(onOk);
        }

        /// <summary>
        /// Detaches the handlers that Listen attached to the three buttons.
        /// </summary>
        public override void Unlisten()
        {
            _close.Unlisten();
            _cancel.Unlisten();
            _ok.Unlisten();
        }
    }
}
