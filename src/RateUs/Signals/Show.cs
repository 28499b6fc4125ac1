using Zenject;

namespace RateUs.Signals
{
    // Asks for the rate-us window (the player came back to the raft).
    public class Show : Signal<Show>
    {
    }
}
