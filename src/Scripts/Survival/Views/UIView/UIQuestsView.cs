/*
 * Quests window that hosts panels. AttachMain mounts a panel under the main transform, and
 * AttachTop mounts the HealthManager under the top transform and turns on that transform's Image.
 * DetachPanel leaves detaching to the panel, and Listen and Unlisten manage the close callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIQuestsView : AbstractWindowPrefab
    {
        [SerializeField]
        private UISimpleButton _close;
        [SerializeField]
        private Transform _main;
        [SerializeField]
        private Transform _top;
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

        public void AttachTop (HealthManager topPanel) {
        
            topPanel.Attach(_top);
            // The top transform must carry an Image component; otherwise GetComponent returns null
            // here.
            _top.GetComponent<Image>().enabled = true;
        }


        public void DetachPanel (IPanel panel) {
            panel.Detach();
        }
    }
}
