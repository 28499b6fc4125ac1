/*
 * Manages the HUD as a PanelWindowManager over the injected IHud panels. Listen binds the view's
 * initialization callback, which forwards to the OnInterfaceInitialized signal, then runs the base
 * listening for the panels and attaches the health manager to the view. Initialize, called through
 * Zenject's IInitializable, loads the saved game and then the characteristics.
 */
using System.Collections.Generic;
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Save;
using Survival.Scales.Interfaces;
using Survival.Signals;
using Survival.Views;
using Survival.Windows.Panels;
using Zenject;

namespace Survival.Windows
{
    public class HudPanelManager : PanelWindowManager<IHud>, IInitializable
    {
        private readonly HudPanelView _view;
        private readonly SaveGameManager _save;
        private readonly OnInterfaceInitialized _onInterfaceInitialized;
        private readonly HealthManager _health;
        private readonly ICharacteristicManager _characteristicsManager;

        public HudPanelManager(HudPanelView view,
            List<IHud> panels,
            SaveGameManager save,
            HealthManager health,
            OnInterfaceInitialized onInterfaceInitialized,
            ICharacteristicManager characteristicsManager)
            : base(view, panels)
        {
            _view = view;
            _save = save;
            _onInterfaceInitialized = onInterfaceInitialized;
            _health = health;
            _characteristicsManager = characteristicsManager;
        }

        public override void Listen()
        {
            // The view callback is bound before the base class starts listening to the panels.
            _view.Listen(OnInitialized);
            base.Listen();
            _view.Attach(_health);
        }

        private void OnInitialized()
        {
            _onInterfaceInitialized.Fire();
        }

        public override void Unlisten()
        {
            _view.Unlisten();
            base.Unlisten();
        }

        public void Initialize()
        {
            // The saved game is loaded before the characteristics.
            _save.Load();
            _characteristicsManager.Load();
        }
    }
}
