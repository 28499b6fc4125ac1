// Stand-in for the Zenject 5 plain installers (IInstaller, InstallerBase, Installer, Installer<TDerived>): a class whose
// InstallBindings adds bindings to the container that injected it.

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
    }

    public abstract class InstallerBase : IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container => _container;

        public abstract void InstallBindings();
    }

    public abstract class Installer : InstallerBase
    {
    }

    public abstract class Installer<TDerived> : Installer
        where TDerived : Installer<TDerived>
    {
    }
}
