/*
 * Declares a Zenject signal that carries a ThingType together with an int.
 */
using Things.Models;
using Zenject;

namespace Survival.Signals
{
    public class AddItemMessage : Signal<ThingType, int, AddItemMessage> { }
}
