// Stand-in for UnityEngine.Time (Unity engine): advances only with PlayerLoop frames, by a fixed step.
namespace UnityEngine
{
    public static class Time
    {
        internal static double _time;
        internal static double _realtime;
        internal static double _unscaledTime;
        internal static double _levelStart;
        private static float _timeScale = 1f;

        public static float time => (float)_time;
        public static float realtimeSinceStartup => (float)_realtime;
        public static float timeSinceLevelLoad => (float)(_time - _levelStart);
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            // Every frame lasts exactly fixedDeltaTime here, realtimeSinceStartup included,
            // whereas Unity measures real elapsed time; timeScale also has no public property
            // here, unlike Unity.
            unscaledDeltaTime = fixedDeltaTime;
            deltaTime = fixedDeltaTime * _timeScale;
            _time += deltaTime;
            _unscaledTime += unscaledDeltaTime;
            _realtime += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            _time = _realtime = _unscaledTime = _levelStart = 0;
            _timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
        }
    }
}
