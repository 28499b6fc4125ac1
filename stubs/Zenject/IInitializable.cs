// Stand-in for the Zenject 5 lifecycle interfaces (IInitializable, ITickable, ILateTickable, IFixedTickable,
// ILateDisposable); a context's MonoKernel calls the ones bound in its container.
namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateTickable
    {
        void LateTick();
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }

    public interface ILateDisposable
    {
        void LateDispose();
    }
}
