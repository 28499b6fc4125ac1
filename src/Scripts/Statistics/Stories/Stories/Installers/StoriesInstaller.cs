/*
 * Registers the stories asset, the story managers and the story start signal in the Zenject
 * container.
 */
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Stories.Managers;
using Stories.ScriptableObjects;
using Stories.Signals;
using Stories.Views;
using UnityEngine;
using Zenject;

namespace Stories.Installers
{
	public class StoriesInstaller : MonoInstaller<StoriesInstaller>
	{
		[SerializeField] private global::Stories.ScriptableObjects.Stories _stories;
		[SerializeField] private StorieWindowView _window;

		public override void InstallBindings()
		{
			BindInstances();
			BindOthers();
			BindSignals();
		}

		private void BindOthers()
		{
			Container.BindInterfacesAndSelfTo<StoriesSignals.Story>().AsSingle();
			// NonLazy creates StoryManager during install, so its constructor subscribes to
			// signals before anything requests it.
			Container.BindInterfacesAndSelfTo<StoryManager>().AsSingle().NonLazy();
			Container.BindInterfacesAndSelfTo<StoryManager.Transitions>().AsSingle();
			Container.BindInterfacesAndSelfTo<StorieWindowManager>().AsSingle();
		}

		private void BindSignals()
		{
			Container.DeclareSignal<StoriesSignals.StoryStart>();
		}

		private void BindInstances()
		{
			// The serialized Stories asset becomes the single instance injected into
			// StorieWindowManager.
			Container.BindInstance(_stories).AsSingle();
		}
	}
}
