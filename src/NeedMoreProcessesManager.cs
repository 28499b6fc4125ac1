/*
 * Controls a pop-up that shows how many processes are still free out of the current maximum, and
 * offers a way to buy more. Show reads the counts from ProcessesManager and pushes them into the
 * view. Listen routes the close and cancel buttons to the back signal, and routes the ok button to
 * a close followed by the open signal of the buy window, which is held in Transitions.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Survival.Controllers.Processes.Windows.BuyMore;
using Survival.Views;
using Survival.Views.UIView;

namespace Survival.Controllers.Windows.NeedMore
{
    public class NeedMoreProcessesManager : AbstractWindowManager, IPopUp
    {
        private readonly NeedMoreProcessesView _view;
        protected readonly ProcessesManager _processes;
        private readonly OnBack _onBack;
        private readonly Transitions _transitions;
        private readonly UIBackpackView _backpackView;
        private readonly UIBankView _bankView;
        public NeedMoreProcessesManager(NeedMoreProcessesView view, ProcessesManager processes, OnBack onBack, Transitions transitions, UIBackpackView backpackView, UIBankView bankView) : base(view)
        {
            _view = view;
            _processes = processes;
            _onBack = onBack;
            _transitions = transitions;
            _backpackView = backpackView;
            _bankView = bankView;
        }

        public override void Show()
        {
            UnityEngine.Debug.Log("Survival.Controllers.Windows.NeedMore----NeedMoreProcessesManager============>  " + _view.name);
            
            base.Show();
            // The view gets the free count, max minus current, and the max. For example, max 5 and
            // current 3 gives 2 and 5.
            _view.SetParameters(_processes.GetMax() - _processes.GetCurrent(), _processes.GetMax());
            UnityEngine.Debug.Log(_processes.GetMax() + "," + _processes.GetMaxFinish());
            // The buy button shows only while the maximum is still below GetMaxFinish, that is,
            // while the cap can still be raised.
            _view.ShowUpButton(_processes.GetMax() < _processes.GetMaxFinish());
            _view.ShowNoProcessesText(_processes.IsLimit(), _processes.GetMax() - _processes.GetCurrent());
        }

        public override void Listen()
        {
            // Both the close and cancel callbacks lead to OnClose; only the third one, Ok, goes on
            // to buying.
            _view.Listen(OnClose, OnClose, Ok);
        }

        private void OnClose()
        {
            _onBack.Fire();
        }

        private void Ok()
        {
            // The back signal fires before the buy window's open signal, so this pop-up is
            // dismissed before the purchase window is requested.
            OnClose();
            _transitions.Buy.Fire();
        }

        /// <summary>
        /// Holds the open signal for the buy window, resolved once from the WindowsController in
        /// the constructor.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<BuyMoreManager> Buy;

            public Transitions(WindowsController window)
            {
                Buy = window.Window<BuyMoreManager>();
            }
        }
    }
}
