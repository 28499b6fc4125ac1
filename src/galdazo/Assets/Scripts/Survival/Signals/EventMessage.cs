namespace Survival.Signals
{
    using Windows;
    using Zenject;

    public class EventMessage : Signal<string, EventMessageType, EventMessage>
    {
        
    }
}
