using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    // A panel of the bank window (BankManager), found by its Uid.
    public interface IBank : IPanel
    {
    }
}
