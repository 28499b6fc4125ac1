/*
 * Declares OnInterfaceInitialized, a Zenject signal that carries no payload.
 */
using Zenject;

namespace Survival.Signals
{
    public class OnInterfaceInitialized : Signal<OnInterfaceInitialized>
    {

    }
}
