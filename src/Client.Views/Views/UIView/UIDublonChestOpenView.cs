/*
 * Dublon chest window: sets its message text, binds each close button to one close callback and
 * the video button to another.
 */
using System;
using Acme.Gui.Abstractions;
using Survival.Widgets.UI.Button;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIDublonChestOpenView : AbstractWindowPrefab
    {
        //------------------------------------------
        [SerializeField] private UISimpleButton[] _close;
        [SerializeField] private UISimpleButton _video;
        [SerializeField] private Text _text;

        //--------------------------------------------
        public void Listen(Action onClose, Action onVideo)
        {
            foreach (var button in _close)
                button.Listen(onClose);

            _video.Listen(onVideo);
        }

        public void SetText(string text)
        {
            _text.text = text;
        }
        //----------------------------------------------

        //-------------------------------------------------
        public override void Unlisten()
        {
            // Releases the close buttons.
            foreach (var button in _close)
                button.Unlisten();
        }
    }
}
