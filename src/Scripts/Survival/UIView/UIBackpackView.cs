/*
 * Backpack window shell that owns three anchor transforms for outside panels to attach into. The
 * main and secondary anchors take any IPanel. The top anchor takes a HealthManager, and its own
 * Image is turned on when the manager attaches and off when it detaches, so that background shows
 * only while a panel is there.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Widgets.UI.Button;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UIBackpackView : AbstractWindowPrefab
    {
        [SerializeField] private UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;
        [SerializeField] private Transform _top;

        public UIBackpackView()
        {
        }

        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            // The close callback is bound to the button and to the base close hook, so both ways
            // of closing run it.
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        public void AttachMain(IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachSecondary(IPanel panel)
        {
            panel.Attach(_secondary);
        }

        public void AttachTop(HealthManager topPanel)
        {
            topPanel.Attach(_top);
            // _top must have an Image component; otherwise GetComponent returns null and this line
            // throws.
            _top.GetComponent<Image>().enabled = true;
        }

        public void DettachTop(HealthManager topPanel)
        {
            topPanel.Detach();
            _top.GetComponent<Image>().enabled = false;
        }
    }
}
