// Stand-in for Zenject.SignalBinderWithId (Zenject 5): what DeclareSignal returns.
namespace Zenject
{
    public class SignalBinderWithId
    {
        internal SignalBinderWithId()
        {
        }
    }
}
