/*
 * Sandbox intro window. Showing it reports the sandbox unlock to analytics, closing fires OnBack,
 * and play switches the game into sandbox mode, clears the builder, creates a starting raft
 * through the save manager and loads the "Game" scene.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Signals;
using Adrvertise;
using Construct.Controllers;
using Other;
using Save;
using Survival.Views;

namespace Survival.Windows
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SandboxWindowManager : AbstractWindowManager
    {
        private readonly SandboxWindow _view;
        private readonly OnBack _onBack;
        private readonly Loading _loading;
        private readonly SaveGameManager _saveGameManager;
        private readonly Builder _builder;
        private readonly AnalyticsRaft _analytics;

        public SandboxWindowManager(SandboxWindow view, OnBack onBack, Loading loading, SaveGameManager saveGameManager,
            Builder builder, AnalyticsRaft analytics) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _loading = loading;
            _saveGameManager = saveGameManager;
            _builder = builder;
            _analytics = analytics;
        }

        public override void Show()
        {
            base.Show();

            // Reported on every Show, after the base show, not just the first time.
            _analytics.SandboxUnlock();
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnPlay);
        }

        private void OnPlay()
        {
            // The static sandbox flag is set before the raft is created and the scene loads, so
            // both steps already see sandbox mode.
            SaveGameManager.SandboxEnabled = true;
            _builder.Clear();
            _saveGameManager.CreateStartingRaft(false);
            _loading.LoadScene("Game");
        }

        private void OnClose()
        {
            _onBack.Fire();
        }
    }
}
