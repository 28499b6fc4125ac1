using Acme.Gui.Interfaces;

namespace Survival
{
    // A panel of the HUD: HudPanelManager attaches every bound IHud to the HUD window and listens to it while it shows.
    public interface IHud : IPanel
    {
    }
}
