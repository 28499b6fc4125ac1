/*
 * Wires the interactable tutorial into Zenject. It declares the tutorial-step register and
 * unregister signals and binds the step, analytics and tutorial managers as singletons under their
 * interfaces and own types. The tutorial manager and ActionButtonHelper are created at install;
 * ActionButtonHelper is bound only through its interfaces.
 */
using InteractableInterface;
using InteractableTutorial.Signals;
using Zenject;
 
namespace InteractableTutorial.Installer
{
    public class InteractableTutorialInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<RegisterTutorialStep>();
            Container.DeclareSignal<UnregisterTutorialStep>();
            
            Container.BindInterfacesAndSelfTo<InteractableTutorialStepManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractableTutorialAnalyticManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<InteractableTutorialManager>().AsSingle().NonLazy();
            Container.BindInterfacesTo<ActionButtonHelper>().AsSingle().NonLazy();
        }
    }
}
