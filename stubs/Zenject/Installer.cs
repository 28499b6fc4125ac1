// Stand-in for the Zenject 5 plain installers (IInstaller, InstallerBase): a class whose
// InstallBindings adds bindings (the game derives none from InstallerBase; Context lists them).

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
    }

    public abstract class InstallerBase : IInstaller
    {
        public abstract void InstallBindings();
    }
}
