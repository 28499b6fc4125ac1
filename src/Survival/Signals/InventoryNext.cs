/*
 * Declares InventoryNext, a Zenject signal that carries no payload.
 */
using Zenject;

namespace Survival.Signals
{
    public class InventoryNext : Signal<InventoryNext> { }
}
