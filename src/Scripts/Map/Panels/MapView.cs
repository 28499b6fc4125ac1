/*
 * Map window that parents panels under its own transform and calls the exit callback when Escape
 * is released. Unlisten clears the callback, so later presses do nothing.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using UnityEngine;

namespace Survival.Map
{
    public class MapView : AbstractWindowPrefab
    {
        private Action _onExit;

        public void Listen(Action onExit)
        {
            _onExit = onExit;
        }

        public override void Unlisten()
        {
            _onExit = null;
        }

        public void Attach(IPanel panel)
        {
            panel.Attach(transform);
        }

        public void Detach(IPanel panel)
        {
            panel.Detach();
        }

        /// <summary>
        /// Checked once per frame, after all Update calls have run.
        /// </summary>
        private void LateUpdate()
        {
            if (Input.GetKeyUp(KeyCode.Escape) && _onExit != null)
            {
                _onExit();
            }
        }
    }
}
