/*
 * Declares the click and hide signals and supplies DescriptionManager, which is created once at
 * startup, with six description managers as its list of BaseDescriptionManager. Each binding is
 * limited to injection into DescriptionManager. GetBase builds the concrete manager through the
 * container so that its own constructor dependencies are injected.
 */
using InteractableDescription.Abstracts;
using InteractableDescription.Managers;
using InteractableDescription.Signals;
using Zenject;

namespace InteractableDescription.Installer
{
    public class DescriptionInstaller : MonoInstaller<DescriptionInstaller>
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<DescriptionClick>();
            Container.DeclareSignal<DescriptionHide>();
            
            // Multiple bindings of the same contract are collected into the
            // List<BaseDescriptionManager> that the DescriptionManager constructor takes.
            Container.Bind<BaseDescriptionManager>()
                     .FromMethod(context => GetBase<LinkDescriptionManager>(context))
                     .WhenInjectedInto<DescriptionManager>();

            Container.Bind<BaseDescriptionManager>()
                     .FromMethod(context => GetBase<QuestDescriptionManager>(context))
                     .WhenInjectedInto<DescriptionManager>();

            Container.Bind<BaseDescriptionManager>()
                     .FromMethod(context => GetBase<ObjectDescriptionManager>(context))
                     .WhenInjectedInto<DescriptionManager>();

            Container.Bind<BaseDescriptionManager>()
                     .FromMethod(context => GetBase<ItemDescriptionManager>(context))
                     .WhenInjectedInto<DescriptionManager>();

            Container.Bind<BaseDescriptionManager>()
                     .FromMethod(context => GetBase<ItemFindDescriptionManager>(context))
                     .WhenInjectedInto<DescriptionManager>();

            Container.Bind<BaseDescriptionManager>()
                     .FromMethod(context => GetBase<FoodDescriptionManager>(context))
                     .WhenInjectedInto<DescriptionManager>();

            Container.BindInterfacesAndSelfTo<DescriptionManager>().AsSingle().NonLazy();
        }

        private static BaseDescriptionManager GetBase<T>(InjectContext context) where T : BaseDescriptionManager
        {
            // Binding T in the resolving container before resolving lets Zenject build T with its
            // constructor arguments, and AsCached reuses one instance per binding.
            context.Container.Bind<T>().AsCached();
            return context.Container.Resolve<T>();
        }
    }
}
