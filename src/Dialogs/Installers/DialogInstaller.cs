/*
 * Zenject installer for the dialog feature. It declares the StartDialog signal, registers the
 * dialog window view, binds the managers as singletons, and binds DialogSignals and the Dialogs
 * asset so constructors can receive them.
 */
using Dialogs;
using Dialogs.Managers;
using Dialogs.Signals;
using Dialogs.Views;
using Installers;
using UnityEngine;
using Zenject;

namespace Dialogs.Installers
{
    public class DialogInstaller : BaseMonoInstaller
    {
        [SerializeField]
        private Dialogs _dialogs;
        
        [SerializeField]
        private DialogWindowView _dialogView;
        
        protected override void InstallSignals()
        {
            Container.DeclareSignal<DialogSignals.StartDialog>();
        }

        protected override void InstallWindows()
        {
            BindInterfaceWindow(_dialogView);
        }

        protected override void InstallManagers()
        {   
            // NonLazy creates StartDialogManager when the container starts. Its constructor is
            // where it subscribes to signals, so a lazy binding that nothing requests would never
            // listen.
            Container.BindInterfacesAndSelfTo<StartDialogManager>().AsSingle().NonLazy();
            // Bound on its own because StartDialogManager takes a Transitions instance in its
            // constructor.
            Container.BindInterfacesAndSelfTo<StartDialogManager.Transitions>().AsSingle();
            Container.BindInterfacesAndSelfTo<DialogWindowManager>().AsSingle();
        }

        protected override void InstallOthers()
        {
            Container.BindInterfacesAndSelfTo<DialogSignals>().AsSingle();
            Container.BindInstance(_dialogs);
        }
    }
}
