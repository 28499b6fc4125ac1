using Acme.Gui.Interfaces;

namespace Survival
{
    // A panel of the backpack window: BackpackManager shows the one whose Uid it is opened with beside the inventory.
    public interface IBackpack : IPanel
    {
    }
}
