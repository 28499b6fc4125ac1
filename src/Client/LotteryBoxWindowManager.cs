/*
 * Runs a lottery-box window whose prize list comes from the "LotteryBox" drop container and whose
 * price for each successive draw comes from the "LotteryBox" box setting's Costs array. Show must
 * run first, because it creates the Data that reads the station's timer entries, which Step and
 * OnClose then use. Step polls on a short period: it updates the cost or closed state, shows a
 * countdown while the station cooldown runs, and rebuilds the prize list once after the cooldown
 * ends. A draw charges dublons and picks a random remaining prize. Only when the inventory has
 * space is that prize removed and the cost index advanced.
 */
using System;
using System.Linq;
using System.Text;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Acme.Utils;
using Advertising.Enums;
using Boxes;
using Containers.Models;
using DefaultNamespace;
using Dublons.Signals;
using DropContainers.Models;
using Spreadsheets.Stepables;
using Survival.Controllers;
using Survival.Models;
using Survival.Signals;
using Survival.Views.UIView;
using Things.Models;
using UnityEngine;

namespace Survival.Windows
{
    public class LotteryBoxWindowManager : AbstractWindowManager, IStepable
    {
        public class Transitions
        {
            public OnBack OnBack;

            public OpenSignal<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox> Prize;

            public
                Transitions(OnBack onBack, WindowsController windows)
            {
                OnBack = onBack;
                Prize = windows.Window<MainBoxPrizeOpenManager, MainBoxPrizeOpenManager.PrizeForMainBox>();
            }
        }


        /// <summary>
        /// Reports paused whenever the view object is inactive or disabled.
        /// </summary>
        public bool IsPaused => !_view.isActiveAndEnabled;

        private readonly UILotteryBoxWindow _view;

        private readonly Transitions _transitions;

        private readonly StationManager _stationManager;

        private readonly LocalizationManager _localization;

        private readonly DropContainerModel _currentContainer;

        private readonly Boxes.BoxSetting _currentSetting;
        private readonly Items _items;

        private readonly AddItemGroup _addItems;

        private readonly DublonSignals _dublonSignals;

        private readonly AdvertiseShow _advertiseShow;

        private string _availableThrough;

        /// <summary>
        /// Created on the first Show from the current station and kept afterwards; Step and OnClose
        /// dereference it, so both depend on Show having run first.
        /// </summary>
        private Data _data;

        private float _nextTimeUpdate;

        /// <summary>
        /// Seconds between Step refreshes, measured against Time.time.
        /// </summary>
        private float _updatePeriod = 0.2f;

        /// <summary>
        /// Index into _currentSetting.Costs for the next draw. It rises by one after each accepted
        /// prize and is reset to 0 when Step rebuilds the prize list.
        /// </summary>
        private int _currentReward;

        /// <summary>
        /// Set once prizes have been rebuilt after a cooldown ends, so Step rebuilds only once per
        /// expiry; OnClose clears it when it starts a new cooldown.
        /// </summary>
        private bool _isRefresh;

        private string _textLocalized;

        private System.Collections.Generic.List<MainBoxPrizeOpenManager.PrizeForMainBox> _currentPrizes;

        public LotteryBoxWindowManager(
            UILotteryBoxWindow view,
            Transitions transitions,
            StationManager stationManager,
            LocalizationManager localization,
            BoxSettings boxSettings,
            Items items,
            AddItemGroup addItems,
            DublonSignals dublonSignals,
            AdvertiseShow advertiseShow,
            DropContainers.Resource.DropContainers containers
        )
            : base(view)
        {
            _view = view;
            _transitions = transitions;
            _stationManager = stationManager;
            _localization = localization;
            _items = items;
            _addItems = addItems;
            _dublonSignals = dublonSignals;
            _advertiseShow = advertiseShow;
            // The drop container and the box setting are both looked up under the same
            // "LotteryBox" key.
            _currentContainer=containers.Get("LotteryBox");
            _currentSetting = boxSettings.Get("LotteryBox");
            Debug.Log(" Survival.Windows----LotteryBoxWindowManager=======>  " + _view.name);
        }
        public void Step()
        {
            // Example: with the period at 0.2 and the last update at 10.0, the body runs again on
            // the first Step where Time.time is at least 10.2.
            if (_nextTimeUpdate <= Time.time)
            {
                Refresh();
                // A remaining time of zero or less counts as no timer, which is when the prize
                // list is eligible for a rebuild.
                if (!_data.IsTimer())
                {
                    if (!_isRefresh)
                    {
                        _currentPrizes = GetPrizes();
                        _currentReward = 0;
                        _isRefresh = true;
                        RefreshPrizes();
                        _view.DeactivateTimer();
                    }
                }
                else
                {
                    _view.SetTimer(GetTimer());
                }

                _nextTimeUpdate = Time.time + _updatePeriod;
            }
        }

        public override void Listen()
        {
            // The localized prefix is cached here for GetTimer, so Listen must precede any Step
            // that shows a countdown.
            _textLocalized = _localization.Get("Window.Lottery.AvailableThrough");
            // The same OnOpen handler is bound to two of the view's slots, and OnOpenVideo draws
            // without charging.
            _view.Listen(OnClose, OnOpen, OnOpenVideo, OnOpen);
            _nextTimeUpdate = Time.time + _updatePeriod;
        }

        public override void Show()
        {
            Debug.Log(" Survival.Windows----LotteryBoxWindowManager=======>  " + _view.name);
            _data = _data ?? new Data(_stationManager.Current);
            // The prize list is built here only on the first Show; later rebuilds come from Step
            // after a cooldown.
            if (_currentPrizes == null)
            {
                _currentPrizes = GetPrizes();
                RefreshPrizes();
            }

            base.Show();
        }

        private void OnClose()
        {
            // A new cooldown starts only when none is running, so closing during a countdown does
            // not restart it.
            if (!_data.IsTimer())
            {
                _data.Start();
                _isRefresh = false;
            }

            _transitions.OnBack.Fire();
        }

        private void OnOpen()
        {
            // The cost is picked by the current draw count; a negative configured cost is charged
            // as 0.
            int cost = _currentSetting.Costs[_currentReward];
            if(cost<0){
                    cost=0;
            }
            // OnDublonsEnough is handed to the dublon subtraction signal as its callback, tagged
            // with the "LotteryBox" source.
            _dublonSignals.DublonSubtract.Fire(cost, OnDublonsEnough, null, "LotteryBox");
        }

        private void OnDublonsEnough()
        {
            // Range with int arguments excludes the upper bound, so the index falls in 0 to Count
            // - 1; it is captured for the space callback.
            var indx = UnityEngine.Random.Range(0, _currentPrizes.Count);
            var itm = _currentPrizes[indx];
            var cell = new Cell();
            cell.Put(itm.Item, itm.Count);
            // The prize leaves the list only in OnEnoughSpace, so if the inventory has no room the
            // list and the draw count stay unchanged.
            InventoryObserver.Data data = new InventoryObserver.Data
            {
                Cells = new[] { cell },
                OnSpaceEnough = () => OnEnoughSpace(indx),
                Placement = "LotteryBox"
            };

            _addItems.Fire(data);
        }

        private void OnEnoughSpace(int index)
        {
            // The prize window is opened before RemoveAt, because index still refers to the entry
            // in the current list.
            _transitions.Prize.Fire(_currentPrizes[index]);
            _currentPrizes.RemoveAt(index);
            _currentReward++;
            RefreshPrizes();
        }

        private void OnOpenVideo()
        {
            Debug.Log("CLick  Get OnOpenVideo=====>  ");

            OnDublonsEnough();
        }

        private void OnVideo(Result result)
        {
            if (result == Result.Success)
            {
                OnDublonsEnough();
            }
        }
        private void Refresh()
        {
            // Example: with three costs, after three accepted prizes _currentReward is 3, so the
            // view switches to its closed state.
            if (_currentReward < _currentSetting.Costs.Length)
            {
                _view.SetCost(_currentSetting.Costs[_currentReward]);
                return;
            }

            _view.SetClose();
        }

        private void RefreshPrizes()
        {
            _view.SetPrizes(_currentPrizes);
        }

        private System.Collections.Generic.List<MainBoxPrizeOpenManager.PrizeForMainBox> GetPrizes()
        {
            var prizes = new System.Collections.Generic.List<MainBoxPrizeOpenManager.PrizeForMainBox>();
            foreach (var entry in _currentContainer.Content.GetEntries())
            {
                // Each prize gets -1 as its first argument and this window's OnClose as its
                // callback, so closing the prize window also runs OnClose here.
                var prize = new MainBoxPrizeOpenManager.PrizeForMainBox(-1, _items.Get(entry.Uid), entry.Count, OnClose);
                prizes.Add(prize);
            }

            return prizes;
        }

        private string GetTimer()
        {
            // The remaining seconds are formatted as hours, minutes and seconds and appended after
            // the localized prefix with one space.
            var args = TimeUtil.GetHMSFromSecons(_data.GetTimer());
            return new StringBuilder(_textLocalized).Append(" ").Append(args).ToString();
        }

        public class Data
        {
            /// <summary>
            /// Each field wraps a LongEntry from the station's Data list; First throws
            /// InvalidOperationException if the "Recipie", "Timestamp" or "Duration" key is
            /// missing.
            /// </summary>
            private readonly LongEntry _recipe;
            private readonly LongEntry _timestamp;
            private readonly LongEntry _duration;

            public Data(StationInstance instance)
            {
                _recipe = instance.Data.First(x => x.Key == "Recipie");
                _timestamp = instance.Data.First(x => x.Key == "Timestamp");
                _duration = instance.Data.First(x => x.Key == "Duration");
            }

            public int GetTimer()
            {
                // DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds.
                // Example: if timestamp plus duration lies 600,000,000 ticks after now, the result
                // is 60.
                return (int)((_duration.Value + _timestamp.Value - DateTime.Now.Ticks) / 10000000);
            }

            public bool IsTimer()
            {
                return GetTimer() > 0;
            }

            public void Start()
            {
                // Setting the timestamp to now makes the remaining time equal to Duration; the
                // recipe entry is reset to 0.
                _timestamp.Value = DateTime.Now.Ticks;
                _recipe.Value = 0;
            }
        }
    }
}
