/*
 * Registers the dublon signals, the manager that reacts to them, and the manager's window
 * transitions in the container, and declares the three signal types they use.
 */
using Acme.Gui.Controllers;
using Adrvertise;
using Dublons.Signals;
using LoadLevelManager.Signals;
using Survival.Controllers;
using UnityEngine;
using Zenject;

namespace Dublons
{
    public class DublonsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<DublonSignals>().AsSingle();

            // NonLazy builds the manager at install time, so its constructor subscribes to the
            // signals even if nothing else asks for it.
            Container.BindInterfacesAndSelfTo<DublonsManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<DublonsManager.Transitions>().AsSingle();

            Container.DeclareSignal<Add>();
            Container.DeclareSignal<Subtract>();
            Container.DeclareSignal<DelayedSubtract>();
        }
    }
}
