// Stand-in for Zenject.SignalBinderWithId (Zenject 5): what DeclareSignal returns; WithId declares a named signal.
namespace Zenject
{
    public class SignalBinderWithId
    {
        private readonly BindInfo _bindInfo;

        internal SignalBinderWithId(BindInfo bindInfo)
        {
            _bindInfo = bindInfo;
        }

        public void WithId(object identifier)
        {
            _bindInfo.Identifier = identifier;
        }
    }
}
