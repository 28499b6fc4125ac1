// Stand-in for Zenject.SignalManager (Zenject 5). Zenject kept the handlers of BindSignal here; the game only binds
// it next to its DeclareSignal calls and uses no BindSignal, so the listeners live in each signal (see Signal.cs).
namespace Zenject
{
    public class SignalManager
    {
    }
}
