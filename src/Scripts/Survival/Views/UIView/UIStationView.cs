/*
 * Station window with two panel slots. AttachMain and AttachSecondary mount a panel under the main
 * or secondary transform. Listen binds the close button and the window's own close to one
 * callback, and Unlisten releases it from the button.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using UnityEngine;

namespace Survival.Views {
    public class UIStationView : AbstractWindowPrefab {
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private Transform _main;
        [SerializeField]
        private Transform _secondary;

        public void Listen (Action onClose) {
            _close.Listen (onClose);
            ListenClose (onClose);
        }
        public override void Unlisten () {
            _close.Unlisten ();
        }


        public void AttachMain (IPanel panel) {
            panel.Attach(_main);
        }


        public void AttachSecondary (IPanel panel) {
            panel.Attach(_secondary);
        }
    }
}
