/*
 * Declares a Zenject signal that carries a string and an int to listeners.
 */
namespace Survival.Signals
{
    using Zenject;

    public class RemoveItem : Signal<string, int, RemoveItem>
    { }
}
