using Zenject;

namespace Survival.Signals
{
    // Fired when the player has emptied the drop container that is open (its island record goes).
    public class RemoveDropContainer : Signal<RemoveDropContainer>
    {
    }

    // Asks the DropContainerManager to destroy the drop container that is open.
    public class DestroyDropContainer : Signal<DestroyDropContainer>
    {
    }
}
