/*
 * Declares a Zenject string signal, which EffectsManager uses to start and stop effects.
 */
namespace Survival.Signals
{
    using Zenject;

    public class CharacteristicChanged : Signal<string, CharacteristicChanged>
    {
    }
}
