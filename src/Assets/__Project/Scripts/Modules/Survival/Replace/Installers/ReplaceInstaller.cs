/*
 * A scene installer that wires replace mode into the container. It declares the eight replace
 * signals, registers the panel view as a control window, binds the two managers with their
 * transition holders, and binds the ReplaceSignals hub. All bindings are single instances.
 */
using Construct.Replace.Signals;
using Construct.Replace.View;
using UnityEngine;
using Zenject;

namespace Construct.Replace.Installers
{
    public class ReplaceInstaller : global::Installers.BaseMonoInstaller
    {
        [SerializeField] private ReplacePanel _panel;

        protected override void InstallSignals()
        {
            Container.DeclareSignal<ReplaceSignals.Choose>();
            Container.DeclareSignal<ReplaceSignals.Init>();
            Container.DeclareSignal<ReplaceSignals.Craft>();
            Container.DeclareSignal<ReplaceSignals.Upgrade>();
            Container.DeclareSignal<ReplaceSignals.Remove>();
            Container.DeclareSignal<ReplaceSignals.Reset>();
            Container.DeclareSignal<ReplaceSignals.Rotate>();
            Container.DeclareSignal<ReplaceSignals.Highlight>();
        }

        protected override void InstallWindows()
        {
            BindControllWindow(_panel);
        }

        protected override void InstallManagers()
        {
            // NonLazy makes the container create ReplaceManager at install time, so its
            // constructor subscribes to the signals before any of them fire. The other bindings
            // are built only when first injected.
            Container.BindInterfacesAndSelfTo<ReplaceManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<ReplaceManager.Transitions>().AsSingle();

            Container.BindInterfacesAndSelfTo<ReplacePanelManager>().AsSingle();
            Container.BindInterfacesAndSelfTo<ReplacePanelManager.Transitions>().AsSingle();
        }

        protected override void InstallOthers()
        {
            Container.BindInterfacesAndSelfTo<ReplaceSignals>().AsSingle();
        }
    }
}
