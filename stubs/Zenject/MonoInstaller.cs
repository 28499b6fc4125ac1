// Stand-in for the Zenject 5 MonoBehaviour installers (MonoInstallerBase, MonoInstaller, MonoInstaller<TDerived>):
// components that a context injects and then asks for their bindings.
using System;
using UnityEngine;

namespace Zenject
{
    public class MonoInstallerBase : MonoBehaviour, IInstaller
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new NotImplementedException(GetType().Name + " does not override InstallBindings");
        }
    }

    public class MonoInstaller : MonoInstallerBase
    {
    }

    public class MonoInstaller<TDerived> : MonoInstaller
        where TDerived : MonoInstaller<TDerived>
    {
    }
}
