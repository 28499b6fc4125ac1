/*
 * Declares PutInPlayer, a Zenject signal that carries no payload.
 */
namespace Survival.Signals
{
    using Zenject;

    public class PutInPlayer : Signal<PutInPlayer> { }
}
