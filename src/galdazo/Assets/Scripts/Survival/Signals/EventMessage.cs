namespace Survival.Signals
{
    using Zenject;

    public class EventMessage : Signal<string, EventMessageType, EventMessage>
    {
        
    }
}
