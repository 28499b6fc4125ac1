// Stand-in for Zenject.IFactory (Zenject 5): a factory that FromFactory<TFactory>() instantiates and calls.
namespace Zenject
{
    public interface IFactory
    {
    }

    public interface IFactory<TValue> : IFactory
    {
        TValue Create();
    }
}
