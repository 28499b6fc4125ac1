/*
 * Binds the free-coins manager and its Transitions as singletons, together with their interfaces.
 * It also declares the Set and Hide signals that the manager listens to.
 */
namespace Survival.ShowFreeCoins
{
    using Zenject;

    public class ShowFreeCoinsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ShowFreeCoinsManager.Transitions>().AsSingle();
            Container.DeclareSignal<ShowFreeCoinsManager.Set>();
            Container.DeclareSignal<ShowFreeCoinsManager.Hide>();
        }
    }
}
