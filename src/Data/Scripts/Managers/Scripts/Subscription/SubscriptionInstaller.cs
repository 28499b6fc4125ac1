/*
 * Registers the subscription services as singletons; the reward manager is non-lazy, so it is
 * built and listening at install time even if nothing injects it.
 */
using Zenject;

public class SubscriptionInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.BindInterfacesAndSelfTo<SubscriptionManager>().AsSingle();
        Container.BindInterfacesAndSelfTo<GiveMoneyManager>().AsSingle().NonLazy();
        Container.BindInterfacesAndSelfTo<GiveMoneyManager.Transitions>().AsSingle();
    }
}
