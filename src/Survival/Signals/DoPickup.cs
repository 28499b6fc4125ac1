/*
 * Declares a Zenject signal that passes one PickableComponent to its listeners.
 */
namespace Survival.Signals
{
    using Survival.Components;
    using Zenject;

    public class DoPickup : Signal<PickableComponent, DoPickup> { }
}
