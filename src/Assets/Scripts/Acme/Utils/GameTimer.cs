/*
 * Keeps a list of countdown timers measured in DateTime ticks and stores it through the injected
 * data service after every change. Callers start a timer, get an integer id back, and then ask for
 * elapsed or remaining whole seconds by that id. Each frame Update finds expired timers that
 * belong to the active scene and fires the EndGameTimer signal. This component also listens to
 * that signal and deletes the timer, so the list shrinks as timers end. The Pause signal freezes
 * pause-aware timers by moving their start time forward on resume, and the component survives
 * scene loads.
 */
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Signals;
using Installers;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace Acme.Utils
{
    public class GameTimer : MonoBehaviour
    {
        [Inject] private IDataService _dataService;
        [Inject] private Acme.Gui.Signals.Pause _onPause;
        [Inject] private EndGameTimer _endGameTimer;

        /// <summary>
        /// Key under which the whole timer list is stored; Save writes it after each change and
        /// Load reads it back.
        /// </summary>
        private const string SAVE_KEY = "gametimers.timersforsave";
        /// <summary>
        /// Scene tag for timers that may fire in any scene; Update compares each timer's Scene with
        /// the active scene name or this value.
        /// </summary>
        private const string ALLSCENES_KEY = "@All";
        private GameTimers _timers;


        public bool IsPause { get; private set; }


        /// <summary>
        /// Unity's parameterless Start loads stored timers before anything reads _timers. It keeps
        /// this object across scene loads, and subscribes so that pause signals shift timers and
        /// each fired EndGameTimer deletes its timer.
        /// </summary>
        private void Start()
        {
            Load();
            DontDestroyOnLoad(this);
            _onPause.Listen(OnPause);
            _endGameTimer.Listen(EndTimer);
        }


        /// <summary>
        /// Start timer and return his id
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public int Start(float seconds, bool withPause = true, bool forAllScenes = false)
        {
            // Loads on demand when a timer is started before the Unity Start has run.
            if (_timers == null || _timers.Timers == null)
            {
                Load();
            }

            // Converts seconds to DateTime ticks at 10^7 per second, so 2.5 s gives 25,000,000
            // ticks.
            long ticks = (long)Mathf.Round(seconds * 10000000);
            var id = _timers.Add(ticks, withPause, forAllScenes);
            Save();
            return id;
        }


        public int StartWithoutSave(float seconds, bool withPause = true, bool forAllScenes = false)
        {
            // Start has already stored the timer; Load removes flagged timers, so this one lasts
            // only until the list is next loaded.
            var id = Start(seconds, withPause, forAllScenes);
            var timer = _timers.Timers.Find(x => x.Id == id);
            if (timer != null)
            {
                timer.NotSavedTimer = true;
            }
            return id;
        }


        /// <summary>
        /// Gets time by timer id in seconds, without millisecond precision
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public float GetTime(int id)
        {
            GameTime timer = GetTimer(id);
            // An unknown id gives 0. The tick difference is a long divided by an integer, so it
            // truncates to whole seconds before becoming a float: 25,999,999 ticks give 2.
            if (timer == null) return 0;

            // We need GetSecondsNow() - StartTime because some game pause (door animation) can change pausetime accidentally
            return (GetSecondsNow() - timer.StartTime) / 10000000;
        }


        /// <summary>
        /// Gets time by timer id in seconds, without millisecond precision
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetTimeInInteger(int id)
        {
            return (int)GetTime(id);
        }


        /// <summary>
        /// Gets remaining time by timer id in seconds, without millisecond precision
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public float GetRemainingTime(int id)
        {
            GameTime timer = GetTimer(id);
            if (timer == null) return 0;

            // Integer division again, truncating toward zero; after expiry the result turns
            // negative, so -15,000,000 ticks give -1.
            return (timer.StartTime + timer.Seconds - GetSecondsNow()) / 10000000;
        }


        /// <summary>
        /// Gets remaining time by timer id in seconds, without millisecond precision
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int GetRemainingTimeInInteger(int id)
        {
            return (int)GetRemainingTime(id);
        }


        /// <summary>
        /// Shared lookup for GetTime and GetRemainingTime. It logs an error and returns null when
        /// the list isn't loaded, and returns null for an id that isn't present.
        /// </summary>
        private GameTime GetTimer(int id)
        {
            if (_timers == null || _timers.Timers == null)
            {
                Debug.LogErrorFormat("[{0}] Can't find timers. Maybe it hasn't been loaded yet", GetType());
                return null;
            }

            GameTime timer = _timers.Timers.Find(x => x.Id == id);
            var i = _timers.Timers.IndexOf(timer);
            if (i == -1) return null;
            return timer;
        }


        private void EndTimer(int id)
        {
            _timers.Delete(id);
        }


        private void Update()
        {
            // Relies on Start having loaded _timers; expiry is checked every frame.
            if (_timers.Timers.Count == 0) return;

            for (int i = 0; (i >= 0) && (i < _timers.Timers.Count); i++)
            {
                // Only running timers are checked: either they ignore pause, or they honour it and
                // PauseTime is zero, meaning not currently paused.
                if ((_timers.Timers[i].WithPause && _timers.Timers[i].PauseTime == 0) || !_timers.Timers[i].WithPause)
                {
                    // A timer has expired once StartTime plus its duration in ticks lies before
                    // now.
                    if (_timers.Timers[i].StartTime + _timers.Timers[i].Seconds < GetSecondsNow())
                    {
                        // A timer created in another scene waits until that scene is active again,
                        // unless it was created for all scenes.
                        if (_timers.Timers[i].Scene == SceneManager.GetActiveScene().name || _timers.Timers[i].Scene == ALLSCENES_KEY)
                        {
                            var id = _timers.Timers[i].Id;
                            _endGameTimer.Fire(id);
                            // Firing runs EndTimer, which removes this entry, so the next timer
                            // shifts into index i. Stepping back keeps it from being skipped,
                            // which holds as long as the removal happens within Fire.
                            i--;

                            Save();
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Removes a timer without firing EndGameTimer, so listeners are not told it ended.
        /// </summary>
        public void StopTimer(int timerId)
        {
            if (_timers.Timers.Count == 0) return;
            int i = _timers.Timers.FindIndex(x => x.Id == timerId);
            if (i != -1)
            {
                _timers.Timers.RemoveAt(i);
                Save();
            }
        }


        /// <summary>
        /// Number of ticks, not a cpu ticks
        /// </summary>
        /// <returns></returns>
        public long GetSecondsNow()
        {
            // Uses wall-clock ticks of DateTime.Now. Because StartTime is stored in the same
            // units, a saved timer keeps counting down while the game is closed.
            return DateTime.Now.Ticks;
        }


        /// <summary>
        /// On pause, timers that honour pause record the pause moment. On resume, their StartTime
        /// moves forward by the paused span and PauseTime is cleared: a 30 s pause adds 300,000,000
        /// ticks. Timers created with withPause false are untouched.
        /// </summary>
        private void OnPause(bool isPause)
        {
            IsPause = isPause;
            if (isPause == true)
            {
                foreach (var t in _timers.Timers)
                {
                    if (t.WithPause == true)
                    {
                        t.PauseTime = GetSecondsNow();
                    }
                }
                Save();
            }
            else
            {
                foreach (var t in _timers.Timers)
                {
                    if (t.WithPause == true && t.PauseTime != 0)
                    {
                        t.StartTime += GetSecondsNow() - t.PauseTime;
                        t.PauseTime = 0;
                    }
                }
                Save();
            }
        }


        /// <summary>
        /// Moves StartTime by the given ticks. Positive values postpone expiry (10,000,000 ticks
        /// add one second) and negative values bring it closer.
        /// </summary>
        public void AddTicks(int id, long ticks)
        {
            var timer = _timers.Timers.Find(x => x.Id == id);
            if (timer == null)
            {
                Debug.Log("timer not found");
                return;
            }

            timer.StartTime += ticks;
            Save();
        }


        void Save()
        {
            _dataService.SetObject(SAVE_KEY, _timers);
        }


        void Load()
        {
            // Starts from an empty list, so a missing key or a missing stored list still leaves
            // _timers usable.
            _timers = new GameTimers();

            if (!_dataService.Has(SAVE_KEY)) return;

            _timers = _dataService.GetObject<GameTimers>(SAVE_KEY);
            
            if (_timers.Timers == null)
            {
                _timers = new GameTimers();
            }

            // Drops timers started with StartWithoutSave.
            _timers.Timers.RemoveAll(x => x.NotSavedTimer == true);
        }


        [Serializable]
        class GameTimers
        {
            public List<GameTime> Timers = new List<GameTime>();
            public GameTimers() { }


            /// <summary>
            /// Tags the timer with the active scene name or the all-scenes key, and gives it the
            /// lowest free id.
            /// </summary>
            public int Add(long ticks, bool pause, bool allScenes)
            {
                var newTimerVar = new GameTime(ticks, pause);
                newTimerVar.Scene = allScenes ? ALLSCENES_KEY : SceneManager.GetActiveScene().name;
                newTimerVar.Id = GetFreeId();
                Timers.Add(newTimerVar);

                return newTimerVar.Id;
            }


            public void Delete(int id)
            {
                Timers.RemoveAll(t => t.Id == id);
            }


            /// <summary>
            /// Returns the smallest positive id not in use: with ids 1, 2 and 4 it returns 3. If i
            /// wraps past int.MaxValue to a negative value, the loop ends and an OverflowException
            /// is thrown.
            /// </summary>
            int GetFreeId()
            {
                int i = 1;
                do
                {
                    if (!Timers.Exists(t => t.Id == i))
                    {
                        return i;
                    }
                    i++;
                } while (i > 0);

                throw new OverflowException("Can't find free id for GameTimer.");
            }
        }


        [Serializable]
        class GameTime
        {
            public int Id;
            public long Seconds; // 1 sec = 10 000 000 ticks = 10^7 ticks
            public bool WithPause;
            public long StartTime;
            public long PauseTime;
            public string Scene;
            public bool NotSavedTimer;


            /// <summary>
            /// The seconds argument is already in ticks. StartTime is stamped at creation, so the
            /// countdown begins immediately.
            /// </summary>
            public GameTime(long seconds, bool withPause)
            {
                Seconds = seconds;
                WithPause = withPause;
                StartTime = GetSecondsNow();
            }


            /// <summary>
            /// Number of ticks, not a cpu ticks
            /// </summary>
            /// <returns></returns>
            long GetSecondsNow()
            {
                return DateTime.Now.Ticks;
            }
        }
    }
}
