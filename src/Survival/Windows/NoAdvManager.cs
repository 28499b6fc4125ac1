/*
 * Runs a popup with two actions: one opens the bank window and the other goes back. Listen and
 * Unlisten attach and detach the view's handlers. Transitions gets the bank open signal from the
 * windows controller once, at construction.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Views.UIView;
using Zenject;
using Acme.Localization.Controllers;
using Save.Models;
using Save;
using EventQuestStarter = Quests.EventQuestStarter;

namespace Survival.Windows
{
    public class NoAdvManager : AbstractWindowManager, IPopUp
    {
        public class Transitions
        {
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                Bank = window.Window<BankManager, string>();
            }
        }

        readonly UIInfoWindowNoAdv _view;
        readonly OnBack _onBack;
        readonly Transitions _transitions;

        public NoAdvManager(UIInfoWindowNoAdv view, OnBack onBack, Transitions transitions) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _transitions = transitions;
        }

        public override void Listen()
        {
            _view.Listen(OnGotoBank, OnClose);
        }

        void OnGotoBank()
        {
            // The bank window's string argument is passed as null.
            _transitions.Bank.Fire(null);
        }

        public override void Unlisten()
        {
            _view.Unlisten();
        }

        void OnClose()
        {
            _onBack.Fire();
        }
    }
}
