// Stand-in for the Zenject 5 asset installers (ScriptableObjectInstallerBase, ScriptableObjectInstaller,
// ScriptableObjectInstaller<TDerived>): settings assets that a context injects and then asks for their bindings.
using System;
using UnityEngine;

namespace Zenject
{
    public class ScriptableObjectInstallerBase : ScriptableObject, IInstaller
    {
        [Inject]
        private DiContainer _container;

        protected DiContainer Container => _container;

        public virtual void InstallBindings()
        {
            throw new NotImplementedException(GetType().Name + " does not override InstallBindings");
        }
    }

    public class ScriptableObjectInstaller : ScriptableObjectInstallerBase
    {
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
