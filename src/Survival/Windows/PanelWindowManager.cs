/*
 * Hosts a list of panels inside one container window. The constructor attaches every panel to the
 * container view once, in list order. Listen and Unlisten then forward to each panel, and Unlisten
 * also runs the base window's own unlisten after the panels.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;

namespace Survival.Windows
{
    public abstract class PanelWindowManager<T> : AbstractWindowManager where T : IPanel
    {
        private readonly List<T> _panels;

        protected PanelWindowManager(
            IPanelContainer view,
            List<T> panels
        ) : base(view)
        {
            // The list is kept as passed, not copied, so the same order is used for attaching,
            // listening and unlistening.
            _panels = panels;
            foreach (var panel in _panels)
            {
                view.Attach(panel);
            }
        }
        
        public override void Listen()
        {
            foreach (var panel in _panels)
            {
                panel.Listen();
            }
        }

        public override void Unlisten()
        {
            foreach (var panel in _panels)
            {
                panel.Unlisten();
            }
            // Panels are released before the base window, so none is still subscribed when the
            // window itself stops listening.
            base.Unlisten();
        }
    }
}
