/*
 * Declares the three interactable signals. It binds InteractableManager as one instance under its
 * interfaces and its own type, and NonLazy makes the container create it at startup.
 */
using Zenject;
using InteractableInterface.Signals;

namespace InteractableInterface.Installer
{
	public class InteractableInterfaceInstaller : MonoInstaller
	{
		public override void InstallBindings()
		{
			Container.DeclareSignal<UpdateInterfaceTree>();
			Container.DeclareSignal<RegisterInteractable>();
			Container.DeclareSignal<UnregisterInteractable>();
			
			Container.BindInterfacesAndSelfTo<InteractableManager>().AsSingle().NonLazy();
		}
	}
}
