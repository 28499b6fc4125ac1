/*
 * Superbox popup with a cooldown. Show loads the saved cooldown end (in DateTime ticks) from the
 * data service, pauses via PauseSettings and marks the window shown; while shown, Step compares
 * that end with the clock and tells the view whether the open button is ready and how long
 * remains. Opening writes a new end time and then runs the free path, which closes the window and
 * opens SuperboxReceivePrizeManager; the dublon button hands that path to the dublon subtract
 * signal, and the Go button opens the quests window on the active superbox quest. Open sets the
 * superbox type that drives the view and Step.
 */
using Survival.Views;
using System;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;
using Acme.Market;
using Acme.Utils;
using DefaultNamespace;
using Dublons.Signals;
using Spreadsheets.Stepables;
using Statistics.Signals;

namespace Survival.Windows
{

    // ReSharper disable once ClassNeverInstantiated.Global
    public class SuperboxManager : AbstractWindowManager, IPopUp, IStepable, IOpen<SuperboxManager.SuperboxWindowValue>
    {
        private const int BLOCKED_TIME = 1;
        public bool IsPaused { get; }

        private readonly SuperboxWindow _view;
        private readonly OnBack _onBack;
        private readonly AdvertiseShow _advertise;
        private readonly IDataService _dataService;
        private readonly Things.Models.Items _itemsDb;
        private readonly Transitions _transitions;
        private readonly StatisticsAdd _statisticsAdd;
        private readonly DublonSignals _dublonSignals;
        private readonly PauseSettings _pauseSettings;
        private readonly WindowsController _windows;

        /// <summary>
        /// Defaults to Ordinary so Step and OnFree have a value before any Open call.
        /// </summary>
        private SuperboxWindowValue _value = new SuperboxWindowValue(TypeSuperbox.Ordinary);

        public enum TypeSuperbox
        {
            Ordinary,
            Free,
            Go,
            Chest
        }

        /// <summary>
        /// Cooldown end in DateTime.Now ticks; Step subtracts the current ticks from it.
        /// </summary>
        private long _timer;

        /// <summary>
        /// Set only after base.Show and cleared after base.Hide; Step does nothing while it is
        /// false.
        /// </summary>
        private bool _show;

        public override void Show()
        {
            // SetDailyTimer writes only to storage, so the in-memory timer picks up a new cooldown
            // here, on the next Show.
            _timer = _dataService.GetLong("save.timer.superbox");

            _pauseSettings.Fire(true);

            base.Show();

            _show = true;
        }

        public override void Hide(Action onComplete)
        {
            base.Hide(onComplete);

            _show = false;
        }

        public SuperboxManager(SuperboxWindow view, OnBack onBack, AdvertiseShow advertise, IDataService dataService,
            Things.Models.Items itemsDb, Transitions transitions, StatisticsAdd statisticsAdd, 
            DublonSignals dublonSignals, PauseSettings pauseSettings, WindowsController windows) : base(view)
        {
            _view = view;
            _onBack = onBack;
            _advertise = advertise;
            _dataService = dataService;
            _itemsDb = itemsDb;
            _transitions = transitions;
            _statisticsAdd = statisticsAdd;
            _dublonSignals = dublonSignals;
            _pauseSettings = pauseSettings;
            _windows = windows;
        }

        public override void Listen()
        {
            _view.Listen(OnClose, OnOpen, OnGo, OnFree, OnDublon);
        }

        private void OnDublon()
        {
            // Asks for 5 dublons with the "superbox" tag, passing OnFree as the callback argument.
            _dublonSignals.DublonSubtract.Fire(5, OnFree, null, "superbox");
        }

        private void OnFree()
        {
            // The optional callback from Open runs first, then OnBack, then the prize window
            // opens; pause stays on here and SuperboxReceivePrizeManager.OnTake turns it off.
            _value.OnVideoCompleted?.Invoke();
            _onBack.Fire();
            _transitions.PrizeReceiver.Fire();
        }

        private void OnGo()
        {
            // OnBack fires twice, then a third time only if the windows controller still reports
            // more than one open window, before the quests window opens on the current superbox
            // quest uid.
            _onBack.Fire();
            _onBack.Fire();

            if (_windows.OpenWindows() > 1)
            {
                _onBack.Fire();
            }

            _transitions.Quests.Fire(new QuestsManager.OpenQuestPanelValue(Quests.QuestManager.IsNowSuperboxQuestActive.Uid));
        }

        private void OnOpen()
        {
            // The timer is stored before OnFree, so the cooldown is saved even though the window
            // closes right after.
            SetDailyTimer();
            OnFree();
        }

        private void SetDailyTimer()
        {
            // 36,000,000,000 ticks at 10,000,000 ticks per second is 3,600 seconds, so the stored
            // end is one hour after the local now.
            var time = DateTime.Now.Ticks + 36000000000L;

            _dataService.SetLong("save.timer.superbox", time);

            // Static flag telling the shop's superbox cell to refresh.
            ModernShop.Cells.ModerShopSuperBoxCellView.NeedRefresh = true;
        }

        private void OnClose()
        {
            // Pause is turned off here and not on the free or Go paths.
            _pauseSettings.Fire(false);

            _onBack.Fire();
        }

        public void Step()
        {
            if (!_show)
            {
                return;
            }

            // Example: an end 90 seconds ahead gives t = 900,000,000 ticks, so the button is not
            // ready and 90 is passed to GetHMSFromSecons; once t <= 0 the button shows ready and
            // the division yields zero or negative seconds.
            long t = _timer - DateTime.Now.Ticks;

            _view.ShowOpenButton(_value.Type, t <= 0L, TimeUtil.GetHMSFromSecons(t / TimeSpan.TicksPerSecond));
        }

        public void Open(SuperboxWindowValue value)
        {
            _value = value;

            // The view layout switches at once; the value is also kept for Step and for OnFree's
            // callback.
            _view.SetWindowByType(value.Type);
        }

        private void OnCompleteVideo()
        {
        }

        // ReSharper disable once ClassNeverInstantiated.Global
        public class Transitions
        {
            public readonly OpenSignal<SuperboxReceivePrizeManager> PrizeReceiver;
            public readonly OpenSignal<QuestsManager, QuestsManager.OpenQuestPanelValue> Quests;

            public Transitions(WindowsController windows)
            {
                PrizeReceiver = windows.Window<SuperboxReceivePrizeManager>();
                Quests = windows.Window<QuestsManager, QuestsManager.OpenQuestPanelValue>();
            }
        }

        /// <summary>
        /// Carrier for Open; OnVideoCompleted is optional and OnFree invokes it only when it is not
        /// null.
        /// </summary>
        public class SuperboxWindowValue
        {
            public TypeSuperbox Type;
            public Action OnVideoCompleted;

            public SuperboxWindowValue(TypeSuperbox type)
            {
                Type = type;
                OnVideoCompleted = null;
            }

            public SuperboxWindowValue(TypeSuperbox type, Action onVideoCompleted)
            {
                Type = type;
                OnVideoCompleted = onVideoCompleted;
            }
        }
    }
}
