using Acme.AbTest;
using Acme.Analytics;
using Acme.Cloud.DataService;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Localization.Signals;
using LoadLevelManager;
using LoadLevelManager.Signals;
using Zenject;

namespace Installers
{
    // The project context's installer: what every scene shares, and the signals that no scene declares.
    public class ProjectInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<FileDataService>().AsSingle();
            Container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
            Container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AnalyticsManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<AbTestManager>().AsSingle();
            Container.DeclareSignal<UnloadLevel>();
            Container.BindInterfacesAndSelfTo<LevelManager>().AsSingle();

            Container.DeclareSignal<Pause>();
            Container.DeclareSignal<PauseSettings>();
            Container.DeclareSignal<SharkAttacked>();
        }
    }
}
