/*
 * Declares BackpackClose, a Zenject signal that carries no payload.
 */
using Zenject;

namespace Survival.Signals
{
    public class BackpackClose : Signal<BackpackClose> { }
}
