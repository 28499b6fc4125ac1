/*
 * Holds the injected services for the special offer and new year windows. The constructor
 * subscribes OnQuestStart to the quest step signal and then calls Run, which writes a log message.
 * The nested Transitions class builds the open signals for both windows. DailyShow and Date record
 * the calendar days on which something was shown, matched by day and month.
 */
using System;
using System.Collections.Generic;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Utils;
using Adrvertise;
using Construct.Replace.Signals;
using DefaultNamespace.NewYear;
using Installers;
using Quests;
using Quests.Signals;
using Statistics;
using Survival.Signals;
using Survival.Windows.Panels;
using UnityEngine;

namespace Survival.SpecialOfferModul
{
    public class SpecialOfferStarter
    {
        /// <summary>
        /// Resolves the open signals for both windows once, from the windows controller, at
        /// construction.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<SpecialOfferManager> SpecialOffer;

            public readonly OpenSignal<NewYearWindowManager> NewYear;

            public Transitions(WindowsController window)
            {
                SpecialOffer = window.Window<SpecialOfferManager>();
                NewYear = window.Window<NewYearWindowManager>();
            }
        }

        /// <summary>
        /// Storage keys; these two are public, static and assignable, unlike the private constants
        /// below.
        /// </summary>
        public static string GAME_STARTED_COUNT = "game.started.count";
        public static string OFFER_PURCHASED = "specialoffer.purchased";

        private const float DELAY_BEFORE_SHOW = 2.5f;
        private const int MAX_DAY_SHOW = 10;
        private const string DAILY_SAVE = "daily.specialoffer";
        private const string SHOW_SAVE = "new.year.sequence";

        private readonly GameTimer _gameTimer;

        private readonly EndGameTimer _endGameTimer;

        private readonly IDataService _dataService;

        private readonly Transitions _transitions;

        private readonly SpecialOfferIconManager _specialOfferIconManager;

        private readonly AnalyticsRaft _analyticsRaft;

        private readonly QuestStepStart _questStart;

        private readonly ReplaceSignals _replaceSignals;
		
        private readonly StatisticsManager _statistics;

        /// <summary>
        /// Starts with an empty list, so IsTodayShow returns false until a day is added.
        /// </summary>
        private DailyShow _dailyShow = new DailyShow();

        private int _specialOfferTimer;

        public SpecialOfferStarter(GameTimer gameTimer,
            EndGameTimer endGameTimer,
            IDataService dataService,
            Transitions transitions,
            SpecialOfferIconManager specialOfferIconManager,
            AnalyticsRaft analyticsRaft,
            ReplaceSignals replaceSignals,
            StatisticsManager statistics,
            QuestStepStart questStart)
        {
            _gameTimer = gameTimer;
            _endGameTimer = endGameTimer;
            _dataService = dataService;
            _transitions = transitions;
            _specialOfferIconManager = specialOfferIconManager;
            _analyticsRaft = analyticsRaft;
            _questStart = questStart;
            _replaceSignals = replaceSignals;
            _statistics = statistics;
            
            // The handler is registered before Run, so it is in place as soon as the object
            // exists.
            _questStart.Listen(OnQuestStart);
			
            Run();
        }

        private void Run()
        {
            Debug.Log("你想要打开特价消费？？？Survival.SpecialOfferModul-----SpecialOfferStarter.Run=======>");
        }

        private void ShowWindow()
        {
        }

        private void EndTimerSpecialOffer(int id)
        {
        }

        private void OpenWindow()
        {
        }

        private void OpenNewYear()
        {
        }

        private void OpenSpecialOffer()
        {
        }

        private bool IsNewYear()
        {
            return false;
        }

        private bool IsNeedOpen()
        {
            return false;
        }

        private bool CheckNeedShow(CheckType checkType)
        {
        
            return false;
            
        }
		
        private void SaveEventsShow()
        {
        }

        private void LoadEventsShow()
        {
        }

        private int GetGameStart()
        {
            return 0;
        }

        private bool IsOfferPurchased()
        {
            return false;
        }

        private void ShowButton()
        {
        }

        private void OnQuestStart(string quest, int index)
        {
        }

        public void BuyOffer()
        {
        }
        
        [Serializable]
        private class DailyShow
        {
            public List<Date> Days = new List<Date>();

            public bool IsTodayShow()
            {
                var now = new Date();
				
                // Only day and month are compared, so an entry for 5 March from any year counts as
                // shown on 5 March; a null list gives false.
                return Days != null && Days.Exists(x => x.Day == now.Day && x.Month == now.Month);
            }
        }

        [Serializable]
        private class Date
        {
            public int Day;
            public int Month;

            /// <summary>
            /// Captures the local current day and month when the object is created.
            /// </summary>
            public Date()
            {
                Day = DateTime.Now.Day;
                Month = DateTime.Now.Month;
            }
        }
		
        private enum CheckType
        {
            Window,
            Button
        }
    }
}
