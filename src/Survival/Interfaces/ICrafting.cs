using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    // A panel of the crafting windows (CraftingStudiedManager, CraftUpgradableManager), found by its Uid.
    public interface ICrafting : IPanel
    {
    }
}
