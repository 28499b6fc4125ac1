/*
 * Schedules local push notifications for pending timers when the app goes to the background or
 * quits, and cancels all of them when it returns. Each kind of push has its own id or id range:
 * stations from 100, study 110, radar 111, journey 113, free coins 114 to 122 in steps of two,
 * return reminders from 200 and the box 250. Every Create method cancels an id before sending it,
 * so repeated pauses replace notifications rather than duplicate them. Most methods treat a
 * localized text equal to "Exception" as missing and skip that push, and delays this class
 * computes itself are in seconds from now.
 */
using System;
using DefaultNamespace;
using Push.Local;
using Survival.Controllers;
using Survival.GlobalMap;
using Survival.Windows.Panels;
using UnityEngine;
using Zenject;

namespace LocalPushNotification.StationPush
{
    public class StationPushListener : MonoBehaviour
    {
        private const int STATION_PUSH_ID = 100;
        private const int STUDY_PUSH_ID = 110;
        private const int RADAR_PUSH_ID = 111;
        private const int JOURNEY_PUSH_ID = 113;
        private const int FREE_COINS_PUSH_ID = 114;
        private const int BACK_PUSH_ID = 200;
        private const int GATCH_BOX_PUSH_ID = 250;

        /// <summary>
        /// Number of free-coin days and of distinct return-reminder texts rotated through.
        /// </summary>
        private const int PUSH_COUNT = 5;
        /// <summary>
        /// Each return-reminder text is scheduled this many times, PUSH_COUNT days apart; it is
        /// also the stride between free-coin ids.
        /// </summary>
        private const int PUSH_REPEAT_COUNT = 2;

        
        [Inject] private StationManager _stationManager;
        [Inject] private CraftStudiedInfoManager _craftStudied;
        [Inject] private JourneyManager _journeyManager;
        [Inject] private PushManager _pushController;
        [Inject] private Acme.Localization.Controllers.LocalizationManager _localization;
        [Inject] private AdvertiseShow _advertiseShow;
        [Inject] private Acme.Cloud.DataService.Interfaces.IDataService _dataService;
        
        /// <summary>
        /// Time is passed unchanged to SendPush; Receipt names the item being made and is used when
        /// no station-specific text exists.
        /// </summary>
        public class StationWithTime
        {
            public string StationName;
            public long Time;
            public string Receipt;
            
            public StationWithTime(string stationName, long time)
            {
                StationName = stationName;
                Time = time;
            }
        }

        /// <summary>
        /// Pausing schedules pushes; resuming cancels every push and clears the ad flag, so a later
        /// pause is no longer held back.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                OnPause();
            }
            else
            {
                _pushController.Controller.CancelAllPush();
                _advertiseShow.IsAdvertiseShowNow = false;
            }
        }

        /// <summary>
        /// Unlike a pause, quitting schedules without checking the ad flag or calling
        /// CancelAllPush; each Create method still cancels its own ids first.
        /// </summary>
        private void OnApplicationQuit()
        {
            CreatePushes();
        }

        private void OnPause()
        {
            _pushController.Controller.CancelAllPush();
            
            // While the ad flag is set, the pause only cancels, leaving nothing scheduled until a
            // pause with no ad showing.
            if (_advertiseShow.IsAdvertiseShowNow)
            {
                return;
            }
            
            CreatePushes();
            
        }

        private void CreatePushes()
        {
            CreateStationsPush();
            CreateStudyPush();
            CreateJourneyPush();
            CreateFreeCoinsPush();
            CreateBackPushes();
            CreateGatchBoxPush();
        }

        private void CreateStationsPush()
        {
            if (_stationManager == null || _pushController == null) return;

            var stationTimes = _stationManager.GetStationTimes();

            if (stationTimes == null || stationTimes.Count == 0) return;

            int id = STATION_PUSH_ID;
            // At most 10 stations, so station ids stay within 100 to 109 and never reach
            // STUDY_PUSH_ID 110; radar entries and stations without usable text take no id, so ids
            // stay consecutive.
            int count = Mathf.Min(10, stationTimes.Count);
            
            for (var i = 0; i < count; i++)
            {
                // The radar timer goes to its own fixed-id push instead of the station sequence.
                if (stationTimes[i].StationName == "Radar")
                {
                    CreateRadarPush(stationTimes[i].Time);
                    continue;
                }

                // Station-specific text is tried first; when it is missing, the else branch uses
                // the receipt name plus the generic "Other" text, and a station with neither gets
                // no push.
                string message = _localization.Get("StationPush." + stationTimes[i].StationName, "1", true);
                
                if (message != "Exception")
                {
                    _pushController.Controller.CancelPush(id);
                    _pushController.Controller.SendPush(id,
                        _localization.Get("Station.Manufacture", stationTimes[i].StationName),
                        message,
                        stationTimes[i].Time);

                    id++;
                }
                else
                {
                    string receipt = stationTimes[i].Receipt;

                    if (!string.IsNullOrEmpty(receipt))
                    {
                        string receiptName = _localization.Get(receipt, "Name");

                        if (receiptName != "Exception")
                        {
                            _pushController.Controller.CancelPush(id);
                            _pushController.Controller.SendPush(id,
                                _localization.Get("Station.Manufacture", stationTimes[i].StationName),
                                receiptName + " - " + _localization.Get("StationPush.Other", "1"),
                                stationTimes[i].Time);

                            id++;
                        }
                    }
                }
            }
        }

        private void CreateStudyPush()
        {
            var studyTimer = _craftStudied.GetStudyTimer();

            if (studyTimer == null) return;
            
            var message = _localization.Get("Craft", "StudyInProgress");

            if (message == "Exception") return;
            
            _pushController.Controller.CancelPush(STUDY_PUSH_ID);
            _pushController.Controller.SendPush(STUDY_PUSH_ID, message, 
                _localization.Get(studyTimer.Receipt, "Name") + " - " + _localization.Get("StudyPush"),
                studyTimer.Time);
        }

        private void CreateRadarPush(long time)
        {
            var title = _localization.Get("Map", "Name");
            
            if (title == "Exception") return;
            
            _pushController.Controller.CancelPush(RADAR_PUSH_ID);
            _pushController.Controller.SendPush(RADAR_PUSH_ID, title, 
                _localization.Get("MapResearchPush"), time);
        }

        private void CreateJourneyPush()
        {
            var remainder = _journeyManager.GetTripRemainingTime();

            // Zero or negative remaining time means no trip to announce, so nothing is scheduled.
            if (remainder <= 0) return;

            var title = _localization.Get("MapWindow", "SwimAnchorWindow");
            
            if (title == "Exception") return;
            
            _pushController.Controller.CancelPush(JOURNEY_PUSH_ID);
            _pushController.Controller.SendPush(JOURNEY_PUSH_ID, title, 
                _localization.Get("TripFinishPush"), remainder);
        }

        private void CreateFreeCoinsPush()
        {
            for (var i = 0; i < PUSH_COUNT; i++)
            {
                // Ids 114, 116, 118, 120 and 122 for i = 0 to 4, each at 19:00 on the next five
                // days, GetTime(1, 19) through GetTime(5, 19).
                _pushController.Controller.CancelPush(FREE_COINS_PUSH_ID + i * PUSH_REPEAT_COUNT);
                _pushController.Controller.SendPush(FREE_COINS_PUSH_ID + i * PUSH_REPEAT_COUNT, 
                    Application.productName, 
                    _localization.Get("LocalPush", "FreeCoins"),
                    GetTime(i+1, 19));
            }
        }
        
        private void CreateBackPushes()
        {
            // Rotates the starting text by day of year: day 7 gives start 2.
            int start = DateTime.Today.DayOfYear % PUSH_COUNT;
            
            for (var i = start; i < start + PUSH_COUNT; i++)
            {
                string message = _localization.Get("LocalPush.Message", i.ToString());
                string title = _localization.Get("LocalPush.Title", i.ToString());
                
                // A missing title ends the whole method, so the remaining texts in the rotation
                // are not scheduled either.
                if (title == "Exception") return;

                for (int j = 0; j < PUSH_REPEAT_COUNT; j++)
                {
                    // Example with start 2 before 18:00: i = 2 to 6 gives i % 5 = 2, 3, 4, 0, 1,
                    // so j = 0 yields days 2, 3, 4, 0, 1 and j = 1 yields 7, 8, 9, 5, 6; each text
                    // repeats five days later, and ids run 200 to 209.
                    int day = i % PUSH_COUNT + PUSH_COUNT * j;
                    
                    // From 18:00 on, today's slot has passed, so every day moves up one: days 1 to
                    // 10 and ids 201 to 210.
                    if(DateTime.Now.Ticks >= DateTime.Today.AddHours(18).Ticks)
                        day++;
                    
                    _pushController.Controller.CancelPush(BACK_PUSH_ID + day);
                    _pushController.Controller.SendPush(BACK_PUSH_ID + day, 
                        title, message,
                        GetTime(day, 18));
                }
            }

        }

        private void CreateGatchBoxPush()
        {
            // The saved value is a DateTime tick timestamp; zero or a missing key means no box
            // timer.
            if (!_dataService.Has("save.timer.superbox")) return;

            long gatchBoxTime = _dataService.GetLong("save.timer.superbox");
            
            if (gatchBoxTime == 0) return;
            
            // Ticks to seconds: a target 90 seconds ahead gives 900,000,000 / 10,000,000 = 90.
            long time = (gatchBoxTime - DateTime.Now.Ticks) / TimeSpan.TicksPerSecond;

            if (time <= 0) return;
            
            string message = _localization.Get("GatchBoxPush.Message");
            string title = _localization.Get("GatchBoxPush.Title");
                
            if (title == "Exception") return;
            
            _pushController.Controller.CancelPush(GATCH_BOX_PUSH_ID);
            _pushController.Controller.SendPush(GATCH_BOX_PUSH_ID, title, 
                message, time);
        }
        
        /// <summary>
        /// Seconds from now until local midnight today plus day days and hour hours; at 20:00,
        /// GetTime(1, 19) is 23 hours, 82,800. A target already passed gives a negative value, such
        /// as day 0 after 18:00, which CreateBackPushes avoids by shifting days.
        /// </summary>
        private long GetTime(int day, float hour)
        {
            var time = (DateTime.Today.AddDays(day).AddHours(hour).Ticks - DateTime.Now.Ticks) / TimeSpan.TicksPerSecond;

            return time;
        }
    }
}
