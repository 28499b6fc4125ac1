/*
 * Manages the pop-up shown when there is no boat. Listen moves the view under the HUD controller
 * before wiring its buttons. Open shows a description localized from the Islands table. OnBuild
 * closes the pop-up and opens the crafting window with Raft and Boat. Closing also moves the view
 * back under the HUD interface.
 */
using Acme.Gui;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Gui.Interfaces;
using Acme.Localization.Controllers;
using Survival.Islands.View.Windows.View;
using Survival.Windows;

namespace Survival.Islands.View.Windows.Managers {
    public class NoBoatWindowManager : AbstractWindowManager, IOpen<string>, IPopUp {
        /// <summary>
        /// Wraps the crafting window's open signal, built from WindowsController and passed to the
        /// constructor.
        /// </summary>
        public class Transitions {
            public readonly OpenSignal<CraftingStudiedManager, CraftingStudiedManager.CraftOpenValue> Crafting;

            public Transitions(WindowsController window){
                Crafting = window.Window<CraftingStudiedManager,CraftingStudiedManager.CraftOpenValue>();
            }
        }

    private readonly NoBoatWindow _view;
    private readonly OnBack _onBack;
    private readonly LocalizationManager _localizationManager;
    private readonly Transitions _transitions;

    public NoBoatWindowManager(
      NoBoatWindow view,
      OnBack onBack, 
      Transitions transitions,
      LocalizationManager localizationManager
    ) : base(view) {
      _view = view;
      _onBack = onBack;
      _localizationManager = localizationManager;
      _transitions = transitions;
    }

        public override void Listen() {
        _view.SetPopupTransofrm(); 
      _view.Listen(OnClose, OnBuild);
    }

    private void OnClose() {
      _onBack.Fire();
      _view.SetNormalTransform();
    }

    private void SetDescription(string desc) {
      // desc is a key in the Islands localization table, not display text.
      _view.SetTextDescription(_localizationManager.Get("Islands", desc));
    }

            private void OnBuild()
        {
            OnClose();
            _transitions.Crafting.Fire(new CraftingStudiedManager.CraftOpenValue("Raft", "Boat"));
        }

        public void Open(string value) {
      SetDescription(value);
    }
  }
}
