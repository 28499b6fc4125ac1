using Acme.Gui.Interfaces;

namespace Survival.Interfaces
{
    // A panel of the quests window (QuestsManager), found by its Uid.
    public interface IQuest : IPanel
    {
    }
}
