/*
 * Manages the game-over statistics window: it collects days played, enemy kills and resources
 * collected, names the cause of death with a localised heading and an optional hint, and shows
 * them in StatisticsWindowView. Pressing Next unhooks the view and hides it, and the hide
 * completes by firing the signal that opens RespawnWindowManager.
 */
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Acme.Localization.Controllers;
using Adrvertise;
using LoadLevelManager;
using Save.Models;
using Statistics;
using Survival.Controllers;
using Survival.Models;
using Survival.Windows;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Zenject;

namespace Survival.GameOver
{
    public class StatisticsWindowManager : AbstractWindowManager
    {
        private readonly StatisticsWindowView _view;
        private readonly LocalizationManager _localization;
        private readonly StatisticsManager _statisticsManager;
        private readonly AnalyticsManager _analytics;
        private readonly LevelManager _levelManager;
        private readonly PlayerManager _playerManager;
        private readonly AnalyticsRaft _analyticsRaft; 
        private readonly Transitions _transitions;
        private readonly IDataService _dataService;
        
        private PlayerJson _player;

        public StatisticsWindowManager
        (
            StatisticsWindowView view,
            LocalizationManager localization,
            StatisticsManager statisticsManager,
            AnalyticsManager analytics,
            LevelManager levelManager,
            PlayerManager playerManager, 
            AnalyticsRaft analyticsRaft,
            Transitions transitions,
            IDataService dataService
        ) : base(view)
        {
            _view = view;
            _localization = localization;
            _statisticsManager = statisticsManager;
            _analytics = analytics;
            _levelManager = levelManager;
            _playerManager = playerManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transitions;
            _dataService = dataService;
        }
        
        /// <summary>
        /// First calls the Java method showChap on the current Unity Android activity, then fills
        /// the view, and calls base.Show last.
        /// </summary>
        public override void Show()
        {
            AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); 
            AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity"); 
            currentActivity.Call("showChap");
            
            var statistic = new List<long>();

            _player = _playerManager.GetPlayerJson();
            // The stored day counter defaults to 1, so a missing value gives 0 days, and a stored
            // 4 shows 3.
            var gameDays = _dataService.GetInt("days.in.game", 1) - 1;
            var sharkKills = _statisticsManager.GetLocalEntry("player.enemyKills").Total;
            var resource = _statisticsManager.GetLocalEntry("resource.collected.all").Total;

            // Order matters: the view reads days, kills and resources from indexes 0, 1 and 2.
            statistic.Add(gameDays);
            statistic.Add((long)sharkKills);
            statistic.Add((long)resource);

            var deadBy = _player.Death;
            var locKey = "GameOver.Reason";
            var text = _localization.Get(locKey, deadBy, false);

            // Deaths by the listed creatures get the weapon hint, hunger or thirst get the
            // exhaustion hint, and any other cause leaves the subheader unchanged.
            if (deadBy == "Zombie" || deadBy == "Crab" || deadBy == "Spider" || deadBy == "SpittingSpider" || deadBy == "SpiderTutorial")
            {
                var tip = _localization.Get("GameOver.WeaponHint");
                _view.SetSubheader(tip);
            }
            else if (deadBy == "Hunger" || deadBy == "Thirst")
            {
                var tip = _localization.Get("GameOver.Exhausted");
                _view.SetSubheader(tip);
            }

            if (deadBy == "SpiderTutorial")
            {
                _analyticsRaft.OnDeathInTutorial();
            }
            
            // Upper-cased with the invariant culture, so the result does not depend on the device
            // language.
            _view.SetHeading(text.ToUpper(CultureInfo.InvariantCulture));
            _view.Show(statistic.ToArray());
            
            base.Show();
        }

        public override void Listen()
        {
            _view.Listen(OnNext);
        }

        private void OnNext()
        {
            _view.Unlisten();
            // Removes the click handler before hiding, so Next can't fire twice; Respawn.Fire runs
            // when the hide finishes.
            _view.Hide(_transitions.Respawn.Fire);
        }

        private static void RateUs()
        {
            Application.OpenURL("market://details?id=com.raftsurvival.raft");
        }

        #region Classes

        /// <summary>
        /// Injected holder for the signal that opens the respawn window.
        /// </summary>
        public class Transitions
        {
            public readonly OpenSignal<RespawnWindowManager> Respawn;

            [Inject]
            public Transitions(WindowsController window)
            {
                Respawn = window.Window<RespawnWindowManager>();
            }
        }

        #endregion
    }
}
