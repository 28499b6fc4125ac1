/*
 * Window shell for upgradable crafting: callers attach their panels into the main, secondary and
 * top containers, and Listen routes both the close button and the window's own close to one
 * callback.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Survival.Windows.Panels;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views
{
    public class UICraftUpgradableView : AbstractWindowPrefab
    {
        [SerializeField] private Widgets.UI.Button.UISimpleButton _close;
        [SerializeField] private Transform _main;
        [SerializeField] private Transform _secondary;
        [SerializeField] private Transform _top;

        public void Listen(Action onClose)
        {
            _close.Listen(onClose);
            ListenClose(onClose);
        }

        public override void Unlisten()
        {
            _close.Unlisten();
        }

        public void AttachRecipes(IPanel panel)
        {
            panel.Attach(_main);
        }

        public void AttachInfo(IPanel panel)
        {
            panel.Attach(_secondary);
        }

        public void AttachTop(HealthManager topPanel)
        {
            topPanel.Attach(_top);
            // The top container's background image is switched on only once a panel has been
            // attached there.
            _top.GetComponent<Image>().enabled = true;
        }
    }
}
