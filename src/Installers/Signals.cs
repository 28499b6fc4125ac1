using DropContainers;
using Zenject;

namespace Installers
{
    // Fired with the new premium state when the subscription changes.
    public class OnGetPremium : Signal<bool, OnGetPremium>
    {
    }

    // Fired when the player opens a drop container (tap, marker, activity, a looted enemy).
    public class OnPickupDropContainer : Signal<DropContainerComponent, OnPickupDropContainer>
    {
    }

    // Fired with the uid of a construction that the builder creates.
    public class ConstructionCreate : Signal<string, ConstructionCreate>
    {
    }
}
