/*
 * Registers the statistics services and their signal types with the Zenject container, so each
 * service is injected as one shared instance.
 */
using Observer;
using Statistics;
using Statistics.Signals;
using Zenject;

namespace Installers
{
    public class StatisticInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<SignalManager>().AsSingle();

            Container.DeclareSignal<StatisticsInc>();
            Container.DeclareSignal<StatisticsAdd>();
            Container.DeclareSignal<StatisticEvent>();
            Container.DeclareSignal<StatisticsChange>();
            Container.DeclareSignal<StatisticsHappened>();
            // NonLazy makes the container build the statistics manager at startup even when
            // nothing requests it, unlike the observer manager below.
            Container.BindInterfacesAndSelfTo<StatisticsManager>().AsSingle().NonLazy();
            
            Container.BindInterfacesAndSelfTo<ObserverManager>().AsSingle();
        }
    }
}
