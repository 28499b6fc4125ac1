/*
 * Quit-confirmation popup: the view's first two callbacks both go back through OnBack, and the
 * third saves the player and then quits through the view.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Acme.Localization.Controllers;
using Survival.Controllers;

namespace Survival.Windows
{
    public class ExitFromGameManager : AbstractWindowManager, IPopUp
    {
        private readonly UIExitFromGameView _view;
        private readonly PlayerManager _playerManager;
        private readonly OnBack _onBack;

        public ExitFromGameManager(UIExitFromGameView view, PlayerManager playerManager, OnBack onBack) : base(view)
        {
            _view = view;
            _playerManager = playerManager;
            _onBack = onBack;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnClose, OnBack);
        }

        /// <summary>
        /// Only calls the base Show.
        /// </summary>
        public override void Show()
        {
            base.Show();
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void OnBack()
        {
            // Save first, so progress is written before the view quits.
            _playerManager.Save();
            _view.QuitGame();
        }
    }
}
