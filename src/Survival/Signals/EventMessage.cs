/*
 * Declares a Zenject signal that carries a string together with an EventMessageType value.
 */
namespace Survival.Signals
{
    using Survival.Windows;
    using Zenject;

    public class EventMessage : Signal<string, EventMessageType, EventMessage>
    {
        
    }
}
