/*
 * Declares the two signals the manager subscribes to, binds the manager as a non-lazy singleton so
 * it listens from startup, and binds its window transitions.
 */
using Zenject;
namespace ItemsPurchase
{
    public class ItemsPurchaseInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<Signals.TryRemoveItems>();
            Container.DeclareSignal<Signals.TryRemoveStatus>();
            Container.BindInterfacesAndSelfTo<ItemsPurchaseManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ItemsPurchaseManager.Transitions>().AsSingle();
        }
    }
}
