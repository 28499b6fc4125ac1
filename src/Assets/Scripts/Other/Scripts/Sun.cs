/*
 * Turns the world clock published as "WorldTime" into a day cycle. Each frame it computes the
 * fraction of the day since sunrise and samples curves and gradients at it to drive light
 * intensity and colour, fog, ambient colour, skybox thickness and the light's rotation. It
 * publishes Day, Hour and Minute observables and keeps a "Time" characteristic in step with the
 * hour. Entering night picks a new rain window and counts a day; once enough days pass, ShowClouds
 * starts and stops rain through the scene's Clouds object. Start registers the observables and
 * snaps the lighting once, before Update begins easing it.
 */
using Observer;
using Spreadsheets.Stepables;
using Survival.Scales;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;

namespace Other
{
    [RequireComponent(typeof(Light))]
    public class Sun : MonoBehaviour
    {
        private const string TIME = "Time";
        [Inject] private ObserverManager _observerManager;
        [Inject] private ScriptableObject.WorldTime _worldTime;
        [Inject] private Survival.Scales.Interfaces.ICharacteristicManager _characteristicsManager;

        [Header("------Light Color------")]
        [SerializeField]
        private Light _light;
        [SerializeField]
        private Light _light2;
        [SerializeField]
        private AnimationCurve _sunLight;
        [SerializeField]
        private AnimationCurve _atmosphereThickness;
        [SerializeField]
        private Gradient _gradientSun;
        [SerializeField]
        private Gradient _gradientFog;
        [SerializeField]
        private Gradient _gradientAmbient;
        [SerializeField]
        private int _sunriseHour;
        [SerializeField]
        private int _sunriseMinutes;
        [SerializeField]
        private AnimationCurve _cloudsDensity;

        private float _timeStartRain;
        private float _timeEndRain;
        private int _defineRainyDay;
        private int _currentDay = 0;
        private WorldTime.Clouds _clouds;
        private float _x;
        private Vector3 _vector3;
        private float _state; // dayness
        private float _oldState;
        private float _sunrise;
        private float _sunLerp;

        private Observer.Interfaces.IObserverLite<float> _currentTime;
        /// <summary>
        /// Registered with the observer manager in Start under the names "Day", "Hour" and
        /// "Minute"; NightLight reads "Day".
        /// </summary>
        private Observer.Models.Observable<Enums.DayState> _observableDay = new Observer.Models.Observable<Enums.DayState>("Day", true);
        private Observer.Models.Observable<int> _observableHourDay = new Observer.Models.Observable<int>("Hour", true);
        private Observer.Models.Observable<int> _observableMinutesDay = new Observer.Models.Observable<int>("Minute", true);
        private Enums.DayState _day
        {
            get => _observableDay.Value;
            set => _observableDay.SetValue(value);
        }

        /// <summary>
        /// The setter does nothing when the hour is unchanged. Otherwise it publishes the hour and
        /// adds the forward distance from the characteristic's value to the new hour, wrapped past
        /// midnight: from 23 to 1, the difference -22 becomes 2.
        /// </summary>
        private int _hourDay
        {
            get => _observableHourDay.Value;
            set
            {
                if (value == _observableHourDay.Value)
                {
                    return;
                }

                _observableHourDay.SetValue(value);

                var characteristic = _characteristicsManager.GetCharacteristic(TIME);
                if (characteristic == null)
                {
                    return;
                }

                var characteristicValue = characteristic.Value;
                var diff = value - characteristicValue;
                diff = diff >= 0 ? diff : 24 + diff;
                var data = new ChangesData(Survival.Scales.DataBase.EffectType.increment, 0, diff, string.Empty);
                _characteristicsManager.Change(TIME, data);
            }
        }

        private int _minutesDay
        {
            get => _observableMinutesDay.Value;
            set => _observableMinutesDay.SetValue(value);
        }

        public float State
        {
            get
            {
                return _state;
            }
        }

        /// <summary>
        /// Replaces any serialized first light with this object's own Light. The Clouds object may
        /// be absent, and each use checks for null.
        /// </summary>
        private void Awake()
        {
            _light = GetComponent<Light>();
            _clouds = FindObjectOfType<WorldTime.Clouds>();
        }


        private void Start()
        {
            _observerManager.RegisterObservable(ref _observableDay);
            _observerManager.RegisterObservable(ref _observableHourDay);
            _observerManager.RegisterObservable(ref _observableMinutesDay);
            _currentTime = _observerManager.GetObserver<float>("WorldTime");
            // Sunrise at 5:30 gives 5.5 / 24 ≈ 0.229.
            _sunrise = (((float)_sunriseHour + _sunriseMinutes / 60f)) / 24f;
            // Degrees of rotation per clock unit: 480 units per day gives 0.75 degrees per unit,
            // so the light keeps pace with the clock.
            _sunLerp = 360f / _worldTime.SecondsInDay;
            _vector3 = transform.eulerAngles;

            // Creates the characteristic from the hour observable's current value; the hour setter
            // run by HardSetTime then adjusts it.
            _characteristicsManager.AddCharacteristic(TIME, _hourDay);

            // Snaps lighting, rotation and day state to the loaded time at once instead of easing
            // toward it.
            HardSetTime();

            DisableIfBadVideo();
        }


        void Update()
        {
            CalculateState();

            if (_clouds != null && _clouds.IsRain())
            {
                // While raining, fixed dim intensities and grey fog replace the curve values;
                // light colour and ambient colour still follow _state.
                _light.intensity = 0.28f;
                _light2.intensity = 0.28f;
                RenderSettings.fogColor = new Color(0.33f, 0.33f, 0.33f);
            }
            else
            {
                _light.intensity = _sunLight.Evaluate(_state);
                _light2.intensity = _sunLight.Evaluate(_state);
                RenderSettings.fogColor = _gradientFog.Evaluate(_state);
            }

            _light.color = _gradientSun.Evaluate(_state);
            RenderSettings.ambientSkyColor = _gradientAmbient.Evaluate(_state);

            // Skipped when DisableIfBadVideo has removed the skybox.
            if (RenderSettings.skybox != null)
            {
                RenderSettings.skybox.SetFloat("_AtmosphereThickness", _atmosphereThickness.Evaluate(_state));
            }

            _x = 360f * _state;

            // Picks the speed from the day state of the previous frame, since _day is updated
            // further down.
            _worldTime.TimeSpeed = _day == Enums.DayState.Night ? _worldTime.NightTimeSpeed : _worldTime.DayTimeSpeed;
            // MoveTowardsAngle takes the shorter way round, so the jump from 360 back to 0 at
            // sunrise does not swing the light backwards. At 0.75 degrees per unit and TimeSpeed
            // 50, it turns up to 37.5 degrees per second.
            _vector3.x = Mathf.MoveTowardsAngle(_vector3.x, _x, _sunLerp * _worldTime.TimeSpeed * Time.deltaTime);
            transform.eulerAngles = _vector3;

            // clouds
            ShowClouds(_light.color != Color.black);

            // Night is a _state between 0.6 and 0.95 of the day past sunrise. Switching into night
            // draws the next rain window and counts one more day.
            if (_state > 0.6 && _state < 0.95)
            {
                if (_day != Enums.DayState.Night)
                {
                    _day = Enums.DayState.Night;
                    DefineRainTime();
                    _currentDay++;
                    Debug.Log("current day=" + _currentDay);
                }
            }
            else
            {
                if (_day != Enums.DayState.Day)
                {
                    _day = Enums.DayState.Day;
                }
            }
        }


        /// <summary>
        /// Samples the same values as Update, but without the rain override and with the rotation
        /// set directly. It then draws rain times and sets the day state; clouds are shown only by
        /// day.
        /// </summary>
        private void HardSetTime()
        {
            CalculateState();

            _light.intensity = _sunLight.Evaluate(_state);
            _light2.intensity = _sunLight.Evaluate(_state);
            _light.color = _gradientSun.Evaluate(_state);
            RenderSettings.fogColor = _gradientFog.Evaluate(_state);
            RenderSettings.ambientSkyColor = _gradientAmbient.Evaluate(_state);

            RenderSettings.skybox.SetFloat("_AtmosphereThickness", _atmosphereThickness.Evaluate(_state));

            _vector3.x = 360f * _state;
            transform.eulerAngles = _vector3;

            DefineRainTime();

            if (_state > 0.6 && _state < 0.95)
            {
                _day = Enums.DayState.Night;
            }
            else
            {
                _day = Enums.DayState.Day;
            }

            ShowClouds(_day == Enums.DayState.Day);
        }


        /// <summary>
        /// Rain starts at a fraction of the clock day between 0.1 and 0.65 and lasts 0.05 to 0.08
        /// of a day, so a start of 0.3 ends between 0.35 and 0.38. The number of days to wait, 1 to
        /// 4 because the integer upper bound is exclusive, is drawn only after the count was reset.
        /// </summary>
        void DefineRainTime()
        {
            _timeStartRain = Random.Range(0.1f, 0.65f);
            _timeEndRain = _timeStartRain + Random.Range(0.05f, 0.08f);

            if (_defineRainyDay == 0)
            {
                _defineRainyDay = Random.Range(1, 5);
            }
        }


        /// <summary>
        /// Realtime is the fraction of the clock day, in [0,1) for non-negative time. _state shifts
        /// it so that sunrise is 0 and earlier times wrap: with sunrise 0.25, a Realtime of 0.1
        /// gives 0.85. Hour and minute come from Realtime, so 0.3125 gives 7.5 hours, which is
        /// 7:30. The return value is Realtime, not _state.
        /// </summary>
        float CalculateState()
        {
            float Realtime;
            if (_currentTime == null)
            {
                // Without a WorldTime observer the time of day is taken as 0.
                Realtime = 0;
            }
            else
            {
                Realtime = GetTotalMinutesInThisDay(_currentTime.Value) / _worldTime.SecondsInDay;
            }

            _state = Realtime > _sunrise ? Realtime - _sunrise : 1 + Realtime - _sunrise;

            var minutes = Realtime * 24f;

            _hourDay = Mathf.FloorToInt(minutes);
            _minutesDay = Mathf.FloorToInt((minutes - _hourDay) * 60);
            return Realtime;
        }

        /// <summary>
        /// Truncates the time to a whole unit and takes it modulo the day length: 1000.7 with 480
        /// per day gives 1000 - 960 = 40.
        /// </summary>
        float GetTotalMinutesInThisDay(float now)
        {
            return (long)now - _worldTime.SecondsInDay * (long)System.Math.Floor((double)now / (double)_worldTime.SecondsInDay);
        }


        /// <summary>
        /// Disables this component and both lights. Hiding sets the shared TimeSpeed to 0, which
        /// stops WorldTimeManager's clock because it multiplies by TimeSpeed; once re-enabled,
        /// Update sets the day or night speed again each frame.
        /// </summary>
        public void Show(bool show)
        {
            enabled = show;
            _light.enabled = show;
            _light2.enabled = show;
            float lastValue = 0;
            if (!show)
            {
                RenderSettings.ambientSkyColor = Color.white;
                lastValue = _worldTime.TimeSpeed;
                _worldTime.TimeSpeed = 0;
            }
            else
            {
                _worldTime.TimeSpeed = lastValue;
            }
        }


        /// <summary>
        /// Density comes from the cloud curve at _state. Rain handling waits until _currentDay
        /// reaches the drawn count. Starting rain resets both counters to 0, and because 0 is not
        /// less than 0, the end check keeps running so the rain can stop.
        /// </summary>
        public void ShowClouds(bool show)
        {
            if (_clouds == null)
            {
                return;
            }

            float value = _cloudsDensity.Evaluate(_state);
            _clouds.Show(show, value);

            if (_currentDay < _defineRainyDay)
            {
                return;
            }

            var realTime = CalculateState();

            // Rain starts only while the clock fraction is within 0.01 of a day after the chosen
            // start, which is checked every frame.
            if (realTime >= _timeStartRain && realTime <= _timeStartRain + 0.01f)
            {
                // start rain
                _clouds.ShowRainClouds(true, .5f);
                _currentDay = 0;
                _defineRainyDay = 0;
            }

            if (realTime >= _timeEndRain && realTime <= _timeEndRain + 0.01f)
            {
                // end rain
                _clouds.ShowRainClouds(false, .5f);
            }
        }


        /// <summary>
        /// On the listed GPUs the skybox is removed, and Update then skips the atmosphere setting.
        /// </summary>
        void DisableIfBadVideo()
        {
            string video = SystemInfo.graphicsDeviceName;
            Debug.Log("[Raft] video=" + video);
            if (video == "Mali-400 MP" || video == "Mali-300 MP" || video == "Mali-450 MP")
            {
                RenderSettings.skybox = null;
            }
        }
    }
}
