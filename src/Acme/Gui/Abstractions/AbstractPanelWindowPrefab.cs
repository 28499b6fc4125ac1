using Acme.Gui.Interfaces;

namespace Acme.Gui.Abstractions
{
    // A window view that holds panels: each attached panel is moved under the view.
    public abstract class AbstractPanelWindowPrefab : AbstractWindowPrefab, IPanelContainer
    {
        public virtual void Attach(IPanel panel)
        {
            panel.Attach(transform);
        }

        public virtual void Detach(IPanel panel)
        {
            panel.Detach();
        }
    }
}
