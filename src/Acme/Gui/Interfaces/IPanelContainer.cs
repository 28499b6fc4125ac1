/*
 * A window view that holds panels, moving each attached panel under itself.
 */
namespace Acme.Gui.Interfaces
{
    public interface IPanelContainer : IWindowPrefab
    {
        void Attach(IPanel panel);
        void Detach(IPanel panel);
    }
}
