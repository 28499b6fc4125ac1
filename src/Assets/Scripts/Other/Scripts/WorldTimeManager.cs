/*
 * Runs the world clock in fixed steps and publishes it as the "WorldTime" observable, with a
 * "TotalPlayerTime" total that grows at the same rate. The rate is the shared asset's TimeSpeed,
 * which Sun switches between day and night speeds, times an accelerator that AddDay uses to skip
 * ahead.
 */
using Acme.Gui.Signals;
using Observer;
using Observer.Models;
using Other.ScriptableObject;
using Save.Models;
using Spreadsheets.Stepables;
using UnityEngine;
using Zenject;

namespace Other
{
    public class WorldTimeManager : IFixedStepable
    {
        private readonly ObserverManager _observerManager;
        private readonly ScriptableObject.WorldTime _worldTime;
        private float _endAcceleratedTime;
        private float _previousSpeedTime;
        private readonly Observable<float> _observableCurrentTime = new Observable<float>("WorldTime", true);
        private readonly Observable<float> _observableTotalPlayerTime = new Observable<float>("TotalPlayerTime", true);

        private float _currentTime
        {
            get => _observableCurrentTime.Value;
            set => _observableCurrentTime.SetValue(value);
        }

        private float _liveTime
        {
            get => _observableTotalPlayerTime.Value;
            set => _observableTotalPlayerTime.SetValue(value);
        }

        /// <summary>
        /// Set to 1 normally; AddDay raises it to 120 until the target time is reached.
        /// </summary>
        private float _accererator = 1.0f;


        public WorldTimeManager(PauseSettings pause, ObserverManager observerManager, ScriptableObject.WorldTime worldTime)
        {
            _observerManager = observerManager;
            _worldTime = worldTime;
            _worldTime.TimeSpeed = 1.0f;
            pause.Listen(p => IsPaused = p);

            _observerManager.RegisterObservable(ref _observableCurrentTime);
            _observerManager.RegisterObservable(ref _observableTotalPlayerTime);

            // Starts the clock at StartHour: 480 units per day and hour 7 give 480 / 24 * 7 = 140.
            _currentTime = (_worldTime.SecondsInDay / (float)24) * _worldTime.StartHour;
        }


        /// <summary>
        /// A saved time of 0 or less keeps the start-hour time and leaves the total untouched.
        /// </summary>
        public void SetTime(PlayerJson player)
        {
            if (player.CurrentWorldTime > 0)
            {
                _currentTime = player.CurrentWorldTime;
                _liveTime = player.TotalPlayerTime;
            }
        }


        /// <summary>
        /// Sets the target a fraction of a day ahead. At 120 times speed, with TimeSpeed 50 and a
        /// 0.02 s fixed step, each step adds 120 units, so a 480-unit day passes in 4 steps.
        /// </summary>
        public void AddDay(float partDay = 1f)
        {
            _endAcceleratedTime = _currentTime + partDay * _worldTime.SecondsInDay;
            _accererator = 120.0f;
        }


        public bool IsPaused { get; private set; }


        public void FixedStep()
        {
            _currentTime += Time.fixedDeltaTime * _worldTime.TimeSpeed * _accererator;
            _liveTime += Time.fixedDeltaTime * _worldTime.TimeSpeed * _accererator;

            // A zero target means no skip is running. On reaching the target, the clock is clamped
            // to it and normal speed returns.
            if (_endAcceleratedTime != 0 && _currentTime >= _endAcceleratedTime)
            {
                _currentTime = _endAcceleratedTime;
                _accererator = 1.0f;
                _endAcceleratedTime = 0;
            }
        }
    }
}
