/*
 * Decides when interstitial ads are shown and preloaded in two places: opening the backpack and
 * coming back from an island. The backpack path needs the tutorial done or sandbox mode on, at
 * least two recorded game launches, and a cooldown time that has passed; after a show it moves
 * that time 30 minutes ahead and stores it under Adv.NextTime. The island path counts returns in
 * memory and shows an ad on every second return. Zenject calls Initialize, which loads the stored
 * cooldown that the backpack checks rely on.
 */
using System;
using Adrvertise;
using Advertising.Enums;
using Acme.Cloud.DataService.Interfaces;
using Statistics;
using Zenject;
using DefaultNamespace;
using Quests;
using Save;
using UnityEngine;

namespace Survival.Helpers
{
    public class InterstitialController:IInitializable
    {
        private const long TIME_TO_NEXT_ADV = TimeSpan.TicksPerMinute * 30;//30 min 
        private const string NEXT_ADV_TIME_KEY = "Adv.NextTime";
        private readonly AdvertiseShow _advertise;
        private readonly StatisticsManager _statistics;
        private readonly IDataService _dataService;
        private readonly AnalyticsRaft _analyticsRaft;
        private long _time;
        private int _countInterstitial;

        public InterstitialController(AdvertiseShow advertise, StatisticsManager statistics, IDataService dataService, AnalyticsRaft analyticsRaft)
        {
            _advertise = advertise;
            _dataService = dataService;
            _analyticsRaft = analyticsRaft;
            _statistics = statistics;
        }

        public void ShowInBackpack()
        {
            Debug.Log("I want to show interstitial, can I do it?");
            if (!IsConditionForBackpack()) return;
            Debug.Log("Yes, you can!");
            if (!_advertise.IsInterstitialReady()) return;
            _advertise.ShowInterstitial("backpack", null);
            // The cooldown runs from the moment the show is requested, so a show at minute 0
            // blocks backpack ads until minute 30.
            _time = DateTime.Now.Ticks+TIME_TO_NEXT_ADV;
            Save();
        }

        public void PreloadInBackpack()
        {
            if (!IsConditionForBackpack()) return;
            if(_advertise.IsInterstitialReady())return;
            _advertise.Preload(AdvertiseType.Interstitital);
        }

        private bool IsConditionForBackpack()
        {
            if (!EventQuestStarter.TutorialDone && !SaveGameManager.SandboxEnabled) return false;
            if (_statistics.GetLocalEntry("player.gameLaunch")==null) return false;
            var gameLaunch = _statistics.GetLocalEntry("player.gameLaunch");
            if (gameLaunch.Count<2) return false;
            if (DateTime.Now.Ticks < _time) return false;
            return true;
        }

        public void ShowOnReturnIsland()
        {
            _countInterstitial++;
            // Shows on even returns only (2nd, 4th, ...); the counter is not stored, so it starts
            // again from zero on each run.
            if (_countInterstitial % 2 == 0)
            {
                _advertise.ShowInterstitial("islandreturn",OnShowInterstitial);
            }
        }

        private void OnShowInterstitial()
        {
            _analyticsRaft.OnTutorialEvent("ad.Interstitial.second");
        }

        public void PreloadForIsland()
        {
            // count is the number of the next return: returns 1 and 2 are preloaded, 3 is not, 4
            // is.
            var count = _countInterstitial + 1;
            // Always for the first two, afterwards only for even counts
            if (count <= 2 || count % 2 == 0)
            {
                _advertise.Preload(AdvertiseType.Interstitital);
            }
        }

        public void Initialize()
        {
            Load();
        }

        private void Save()
        {
            _dataService.SetLong(NEXT_ADV_TIME_KEY,_time);
        }

        private void Load()
        {
            if (_dataService.Has(NEXT_ADV_TIME_KEY))
            {
               _time = _dataService.GetLong(NEXT_ADV_TIME_KEY);
            }
            else
            {
                // With no stored time the cooldown is set to now, so it does not block the first
                // backpack check.
                _time = DateTime.Now.Ticks;
                Save();
            }
        }
    }
}
