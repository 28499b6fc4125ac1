/*
 * Quit-confirmation popup for the map with no save step: both dismiss callbacks hide the window
 * directly instead of firing OnBack, and the quit callback hides it and then asks the view to
 * quit.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Acme.Localization.Controllers;
using Survival.Controllers;

namespace Survival.Windows
{
    public class ExitFromGameManagerForMap : AbstractWindowManager, IPopUp
    {
        private readonly UIExitFromGameView _view;

        public ExitFromGameManagerForMap(UIExitFromGameView view) : base(view)
        {
            _view = view;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, OnBack);
        }

        private void OnClose()
        {
            // Hides itself with a null argument instead of going through the back signal.
            Hide(null);
        }

        private void OnBack()
        {
            Hide(null);
            _view.QuitGame();
        }
    }
}
