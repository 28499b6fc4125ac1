/*
 * Extends the pop-up with one row per purchased process and a live countdown on each row. Show
 * first runs the base setup, then builds the rows from the purchased list, localized hour and day
 * labels and the current times, and records how many rows it built. Step does nothing while the
 * window is hidden. When the number of purchased entries differs from the recorded count, it
 * rebuilds the rows and the counter. Otherwise it sends each entry's remaining time from GameTimer
 * to the view. Unlisten clears the shown flag, which stops Step.
 */
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Spreadsheets.Stepables;
using Survival.Controllers.Windows.NeedMore;
using Survival.Views;
using Survival.Views.UIView;
using UnityEngine;

namespace Survival.Controllers.Processes.Windows.NeedMore
{
    public class NeedMoreProcessesManager2 : NeedMoreProcessesManager, IStepable
    {
        private readonly LocalizationManager _localization;
        private readonly GameTimer _gameTimer;
        private readonly NeedMoreProcessesView2 _view;
        /// <summary>
        /// Set true at the end of Show and false in Unlisten; Step runs only while it is true.
        /// </summary>
        private bool _isShow;
        /// <summary>
        /// The row count from the last rebuild, which Step compares with the current number of
        /// purchased entries.
        /// </summary>
        private int _amountTimers;

        public NeedMoreProcessesManager2(NeedMoreProcessesView2 view, ProcessesManager processes, OnBack onBack, NeedMoreProcessesManager.Transitions transitions, LocalizationManager localization, GameTimer gameTimer, Pause pause, UIBackpackView backpackView, UIBankView bankView) :
            base(view, processes, onBack, transitions, backpackView, bankView)
        {
            _view = view;
            _localization = localization;
            _gameTimer = gameTimer;
        }

        public override void Unlisten()
        {
            base.Unlisten();
            // Once the window stops listening, the next Step returns early, so rows are no longer
            // updated.
            _isShow = false;
        }

        public override void Show()
        {
            UnityEngine.Debug.Log("Survival.Controllers.Windows.NeedMore----NeedMoreProcessesManager2============>  " + _view.name);
            
            base.Show();
            // base.Show has already set the counter, buttons and texts, so this call adds only the
            // rows.
            _view.Set(_processes.GetPurchasedProcesseses(), GetStringHours(), GetStringDays(), _processes.GetCurrentTimes());
            _isShow = true;
            _amountTimers = _processes.GetPurchasedProcesseses().Count;
        }

        /// <summary>
        /// Builds three labels from the BuyProcessWindow table under the keys Hour1, Hour2 and
        /// Hour3.
        /// </summary>
        private string[] GetStringHours()
        {
            var result = new string[3];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = _localization.Get("BuyProcessWindow", "Hour" + (i + 1));
            }

            return result;
        }
        
        /// <summary>
        /// Builds Day1, Day2 and Day3 in the same way. The view uses index 0 for one day, index 1
        /// for two days and index 2 for three or more.
        /// </summary>
        private string[] GetStringDays()
        {
            var result = new string[3];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = _localization.Get("BuyProcessWindow", "Day" + (i + 1));
            }

            return result;
        }

        public bool IsPaused { get; private set; }

        public void Step()
        {
            if (_isShow == false)
            {
                return;
            }

            // A changed count means the rows no longer match the purchased list. They are rebuilt
            // and this tick's timer update is skipped, so SetTimers never gets an array whose
            // length differs from the row count.
            if (_amountTimers != _processes.GetPurchasedProcesseses().Count)
            {
                _amountTimers = _processes.GetPurchasedProcesseses().Count;
                _view.Set(_processes.GetPurchasedProcesseses(), GetStringHours(), GetStringDays(), _processes.GetCurrentTimes());
                // The free count is refreshed too, because the number of purchased entries has
                // changed.
                _view.SetParameters(_processes.GetMax() - _processes.GetCurrent(), _processes.GetMax());
                return;
            }
            
            
            // One value per purchased entry, in the same order Set used to build the rows, because
            // SetTimers pairs values with rows by index.
            var timers = new float[_processes.GetPurchasedProcesseses().Count];
            for (int i = 0; i < _processes.GetPurchasedProcesseses().Count; i++)
            {
                timers[i] = _gameTimer.GetRemainingTimeInInteger(_processes.GetPurchasedProcesseses()[i].TimerId);
            }

            _view.SetTimers(timers);
        }
    }
}
