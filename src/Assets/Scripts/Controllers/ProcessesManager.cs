/*
 * Tracks how many timed processes are running against a slot capacity, keeps that state under one
 * data-service key and mirrors the free and maximum slot counts to the HUD status bar.
 * StartProcess takes a slot and starts a game timer. The end-timer signal frees the slot again, or
 * removes a purchased extra slot when the timer belonged to a purchase. BuyProcess charges
 * dublons, and its success callback raises the capacity and starts the timer that later takes that
 * slot away. Load runs in the constructor, Initialize and LateDispose pair the signal
 * subscriptions, and every Save also refreshes the status bar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Utils;
using Adrvertise;
using Dublons.Signals;
using Installers;
using ModestTree;
using Observer;
using Observer.Interfaces;
using Survival.Controllers.Processes.Windows.NeedMore;
using Survival.Controllers.Windows;
using Survival.Views.Panels;
using Survival.Windows;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Survival.Controllers
{
    public class ProcessesManager : IInitializable,ILateDisposable
    {
        [Serializable]
        public class Data
        {
            /// <summary>
            /// Slot capacity. Load and OnGetPremium recompute it from the settings base plus the
            /// number of purchases, so the stored value is not trusted.
            /// </summary>
            public int Max;
            /// <summary>
            /// Slots in use; IsLimit is true once this reaches Max.
            /// </summary>
            public int Count;
            /// <summary>
            /// One entry per bought slot, holding the settings timer index and the id of the game
            /// timer whose end removes the slot.
            /// </summary>
            public List<PurchasedProcesses> PurchasedIds;
            /// <summary>
            /// Timer ids of running processes. Purchase timers are not added here.
            /// </summary>
            public List<int> ProcessesIds;

            public Data(int maxStart)
            {
                Count = 0;
                Max = maxStart;
                PurchasedIds = new List<PurchasedProcesses>();
                ProcessesIds = new List<int>();
            }
        }
        [Serializable]
        public class PurchasedProcesses 
        { 
            public int Id;
            public int TimerId;
            
            public PurchasedProcesses(int id,int timerId)
            {
                Id = id;
                TimerId = timerId;
            }
        }

        public class Transitions
        {
            /// <summary>
            /// Opened by ShowNeedMore while nothing has been purchased; NeedMore2 is used once
            /// PurchasedIds has entries.
            /// </summary>
            public readonly OpenSignal<Windows.NeedMore.NeedMoreProcessesManager> NeedMore;
            
            public readonly OpenSignal<Processes.Windows.NeedMore.NeedMoreProcessesManager2> NeedMore2;
            
            /// <summary>
            /// The string selects the bank section: "Best" from OnBank, "Money" from
            /// OnBankForMoney.
            /// </summary>
            public readonly OpenSignal<BankManager, string> Bank;

            public Transitions(WindowsController window)
            {
                NeedMore = window.Window<Windows.NeedMore.NeedMoreProcessesManager>();
                NeedMore2 = window.Window<Processes.Windows.NeedMore.NeedMoreProcessesManager2>();
                Bank = window.Window<BankManager, string>();
            }
        }
        
        
        private const string SAVE_CURRENT = "data.processes";
        
        private readonly IDataService _dataService;
        private readonly GameTimer _gameTimer;
        private readonly EndGameTimer _endGameTimer;
        private readonly UIHudStatusBar _statusBar;
        private readonly Controllers.Windows.ProcessesSettings _settings;
        private readonly Transitions _transitions;
        private readonly SharkAttacked _sharkAttacked;
        private readonly OnGetPremium _onGetPremium;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly DublonSignals _dublonSignals;
        private readonly OnBack _onBack;
        private readonly BankManager _bankManager;

        private Data _data;

        /// <summary>
        /// Timer index carried from BuyProcess to the OnEnough callback; a second BuyProcess before
        /// the callback runs overwrites it.
        /// </summary>
        private int _index;
        /// <summary>
        /// Seconds at which a shark attack began; 0 means no attack is being timed.
        /// </summary>
        private long _currentTime;
        /// <summary>
        /// Prevents Initialize from subscribing twice and LateDispose from unsubscribing when
        /// nothing was subscribed.
        /// </summary>
        private bool _isListen;
        private readonly IObserverLite<bool> _observableIsUseActivity;

        private bool _isUseActivity
        {
            get
            {
                return _observableIsUseActivity.Value;
            }
        }

        public ProcessesManager(IDataService dataService, GameTimer gameTimer,EndGameTimer endGameTimer,UIHudStatusBar statusBar,
            Controllers.Windows.ProcessesSettings settings,ObserverManager observerManager,
            DublonSignals dublonSignals, OnBack onBack, BankManager bankManager, Transitions transitions, SharkAttacked sharkAttacked, OnGetPremium onGetPremium, AnalyticsRaft analyticsRaft)
        {
            _dataService = dataService;
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _statusBar = statusBar;
            _settings = settings;
            _transitions = transitions;
            _sharkAttacked = sharkAttacked;
            _onGetPremium = onGetPremium;
            _analyticsRaft = analyticsRaft;
            _dublonSignals = dublonSignals;
            _onBack = onBack;
            _bankManager = bankManager;

            // Load may call Save, which updates the status bar, so _statusBar and _settings must
            // already be assigned.
            Load();
            _observableIsUseActivity = observerManager.GetObserver<bool>("UseActivity");
        }

        public void Initialize()
        {
            if (_isListen)
                return;
            
            _endGameTimer.Listen(OnEndTimer);
            _sharkAttacked.Listen(OnSharkAttacked);
            _statusBar.ListenButtonProcesses(ShowNeedMore,OnBank, OnBankForMoney);
            _onGetPremium.Listen(OnGetPremium);
            _isListen = true;
        }
          
        public void LateDispose()
        {
            if (!_isListen)
                return;
            
            _endGameTimer.Unlisten(OnEndTimer);
            _sharkAttacked.Unlisten(OnSharkAttacked);
            _statusBar.Unlisten();
            _onGetPremium.Unlisten(OnGetPremium);
            _isListen = false;
        }

        public bool IsLimit()
        {
         
            D.Log("[ProcessesManager.IsLimit] islimit=" + (_data.Count >= _data.Max));
            return _data.Count >= _data.Max;
        } 

        /// <summary>
        /// Returns false and opens the need-more window when all slots are taken. Otherwise it uses
        /// one slot, starts a timer for the given time and stores its id. The loop afterwards only
        /// logs remaining times.
        /// </summary>
        public bool StartProcess(float time)
        {
            D.Plain("Start Process").Blue.Italic.Log();
            if (IsLimit())
            {
                ShowNeedMore();
                return false;
            }
            _data.Count++;
            var id = _gameTimer.Start(time,false,false);
            _data.ProcessesIds.Add(id);
            Save();
            for (int i=0; i < _data.ProcessesIds.Count; i++)
            {
                var ddd =_gameTimer.GetRemainingTime(_data.ProcessesIds[i]);
                Debug.Log("timer=" + ddd);
            }
           
            return true;
        }

        /// <summary>
        /// Does nothing while the UseActivity observer is true. Otherwise it logs analytics and
        /// picks the window by whether any slot was bought.
        /// </summary>
        public void ShowNeedMore()
        {
          
            Debug.Log("Survival.Controllers----ProcessesManager.ShowNeedMore============>  "+ _data.PurchasedIds.IsEmpty());
            if (_isUseActivity)
                return;
            
            _analyticsRaft.NeedProcessesWindow();
            if (_data.PurchasedIds.IsEmpty())
            {
                _transitions.NeedMore.Fire();
            }
            else
            {
                _transitions.NeedMore2.Fire();
            }
        }

        

        /// <summary>
        /// Stops and removes the first process whose remaining time is within 2 of time, checked
        /// with a window that widens from ±0 to ±2. For example, time 100 and remaining 98 match at
        /// j = 2. Only one process is removed, and nothing changes if none match.
        /// </summary>
        public void RemoveProcessByTime(float time)
        {
            for (int i=0; i < _data.ProcessesIds.Count; i++)
            {
                var remainingTime =_gameTimer.GetRemainingTime(_data.ProcessesIds[i]);
                for (int j = 0; j < 3 ; j++)
                {
                    if (remainingTime >= time-j && remainingTime <= time+j)
                    {
                        _gameTimer.StopTimer( (int)_data.ProcessesIds[i]);
                        RemoveProcess(_data.ProcessesIds[i]);
                        return;
                    }
                }
            }

        }

        /// <summary>
        /// Stops only the process timers. Purchase timers, PurchasedIds and Max are left as they
        /// are, so bought capacity survives.
        /// </summary>
        public void RemoveAllProcesses()
        {
            D.Plain("[ProcessManager] Clear All Processes").Blue.Bold.Log();
            for (int i = 0; i < _data.ProcessesIds.Count; i++)
            {
               _gameTimer.StopTimer( (int)_data.ProcessesIds[i]);    
            }
            
            _data.ProcessesIds.Clear();
            _data.Count = 0;
            Save();
        }
        
        /// <summary>
        /// Replaces the process matching remainingTime with a new timer of newTime, using the same
        /// matching rules as RemoveProcessByTime.
        /// </summary>
        public void DecreaseProcessByTime(long remainingTime, long newTime)
        {
            RemoveProcessByTime(remainingTime);
            _data.Count++;
            var id = _gameTimer.Start(newTime,false,false);
            _data.ProcessesIds.Add(id);
            Save();
        }

        /// <summary>
        /// Ids not in ProcessesIds are ignored, so a purchase timer ending through OnEndTimer
        /// leaves Count alone. Count never goes below 0, and Save runs only when Count actually
        /// drops.
        /// </summary>
        private void RemoveProcess(int id)
        {
            if (_data.ProcessesIds.IndexOf(id) == -1)
                return;
            
            _data.ProcessesIds.RemoveAll(x => x == id);

            if (_data.Count == 0)
                return;
            
            _data.Count--;
            
            Save();
        }

        /// <summary>
        /// No-op once capacity has reached the settings ceiling. The settings entry at index
        /// supplies the cost, and OnEnough runs only if the subtraction succeeds.
        /// </summary>
        public void BuyProcess(int index)
        {
            if (_data.Max >= _settings.MaxFinish)
            {
                return;
            }
            
            _index = index;
            _dublonSignals.DublonSubtract.Fire(_settings.GetTimer(index).Cost, OnEnough,null, "buy_process");
        }

        /// <summary>
        /// Adds one slot and starts the timer that will later take it away. Analytics receives
        /// whole hours by integer division, for example a Time of 5400 reports 1.
        /// </summary>
        private void OnEnough()
        {
            _data.Max++;
            var time = _settings.GetTimer(_index).Time;
            var timerId = _gameTimer.Start(time,false,false);
            PurchasedProcesses purchased = new PurchasedProcesses(_index, timerId);
            _data.PurchasedIds.Add(purchased);
            _onBack.Fire();
            Save();
            _analyticsRaft.BuyProcess(time / 3600);
        }

        public Controllers.Windows.ProcessesSettings.ProcessTimer GetTimer(int index)
        {
            return _settings.GetTimer(index);
        }

        /// <summary>
        /// One signal covers every game timer. Each remover checks its own list first, so a
        /// purchase timer only shrinks capacity and a process timer only frees a slot.
        /// </summary>
        private void OnEndTimer(int id)
        {
            RemovePurchasing(id);
            RemoveProcess(id);
        }

        /// <summary>
        /// Capacity is lowered only while it is above MaxStart, so it never falls below the
        /// non-premium base. The entry is still removed and saved either way.
        /// </summary>
        private void RemovePurchasing(int id)
        {
            if (_data.PurchasedIds.FindIndex(x => x.TimerId == id) == -1)
            {
                return;
            }

            if (_data.Max > _settings.MaxStart)
            {
                _data.Max--;
            }
                                    
            _data.PurchasedIds.RemoveAll(x => x.TimerId == id);
            Save();
        }
        
        /// <summary>
        /// Writes the whole Data object under the key, persists it, then refreshes the HUD.
        /// </summary>
        private void Save()
        {
            if (_data == null) 
                return;
            _dataService.SetObject(SAVE_CURRENT, _data);
            _dataService.Save();
            ShowProcesses();
        }

        /// <summary>
        /// A stored Max is overwritten. For example, MaxStart 2 with 3 purchases gives Max 5, or
        /// MaxPremium plus 3 for premium users. When the key is missing or reads back null, a fresh
        /// Data with Count 0 is created and saved at once.
        /// </summary>
        private void Load()
        {
            if (_dataService.Has(SAVE_CURRENT))
            {
                _data = _dataService.GetObject<Data>(SAVE_CURRENT);
                if (_data != null)
                {
                    if(SubscriptionManager.IsPremium)
                        _data.Max = _settings.MaxPremium + _data.PurchasedIds.Count;
                    else
                        _data.Max = _settings.MaxStart + _data.PurchasedIds.Count;
                
                    ShowProcesses();
                    return;
                }
                
            }
            _data = new Data(_settings.MaxStart);
            Save();
        }

        /// <summary>
        /// Acts only when premium is granted and the active scene is named "Game". It then rebases
        /// capacity on MaxPremium while keeping the purchased slots.
        /// </summary>
        private void OnGetPremium(bool state)
        {
            if (!state)
                return;
            
            var scene = SceneManager.GetActiveScene();
            if (scene.name != "Game")
                return;
            
            if (_data != null)
            {
                _data.Max = _settings.MaxPremium + _data.PurchasedIds.Count;
                ShowProcesses();
                Save();
            }
        }
        
        /// <summary>
        /// The status bar gets free slots and capacity; Max 5 with Count 2 shows 3 of 5.
        /// </summary>
        private void ShowProcesses()
        {
            _statusBar.SetProcesses(GetMax() - GetCurrent(),GetMax() );
        }

        public int GetCurrent()
        {
            return _data.Count;
        }

        public int GetMax()
        {
            return _data.Max;
        }

        public int GetMaxFinish()
        {
            return _settings.MaxFinish;
        }

       
        public int[] GetTimesInTimers()
        {
            return _settings.GetTimes();
        }

        /// <summary>
        /// Gives each purchase's full duration from settings, not its remaining time, in the same
        /// order as PurchasedIds.
        /// </summary>
        public int[] GetCurrentTimes()
        {
            var times = new int[_data.PurchasedIds.Count];
            for (int i = 0; i < times.Length; i++)
            {
                times[i] = _settings.GetTimer(_data.PurchasedIds[i].Id).Time;
            }
            return times;
        }
        
        public int[] GetCostsInTimers()
        {
            return _settings.GetCosts();
        }
        private void OnBank()
        {
            if (_isUseActivity)
                return;
            
            // Avoids firing the bank transition again while the bank is already open.
            if (_bankManager.IsOpen)
                return;
            
            _transitions.Bank.Fire("Best");

        }
        
        private void OnBankForMoney()
        {
            if (_isUseActivity)
                return;

            _transitions.Bank.Fire("Money");
        }

        /// <summary>
        /// Returns the live list stored in Data, so changes by callers alter what the next Save
        /// writes.
        /// </summary>
        public List<PurchasedProcesses> GetPurchasedProcesseses()
        {
            return _data.PurchasedIds;
        }
        
        /// <summary>
        /// While an attack lasts, the elapsed seconds are measured and then handed to AddTicks for
        /// each process timer. For example, an attack from 1000 to 1030 passes 30. Purchase timers
        /// are not adjusted. An end with no recorded start is ignored, and resetting _currentTime
        /// to 0 re-arms the guard.
        /// </summary>
        private void OnSharkAttacked(bool isAttack)
        {
            if (isAttack)
            {
                _currentTime = _gameTimer.GetSecondsNow();
            }
            else
            {
                if(_currentTime == 0)
                    return;
                var lastTime = _gameTimer.GetSecondsNow();
                foreach (int id in _data.ProcessesIds)
                {
                    _gameTimer.AddTicks(id, lastTime - _currentTime);
                }
                Save();
                _currentTime = 0;
            }
        }
    }
}
