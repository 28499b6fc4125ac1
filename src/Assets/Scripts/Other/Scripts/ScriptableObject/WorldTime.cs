/*
 * Inspector asset holding the world clock settings shared by Sun and WorldTimeManager: day length
 * in clock units, start hour, day and night speed multipliers, and the current speed they write at
 * runtime.
 */
using UnityEngine;

namespace Other.ScriptableObject
{
    [CreateAssetMenu(menuName = "Survival/Time", fileName = "WorldTime")]
    public class WorldTime : UnityEngine.ScriptableObject
    {
        [SerializeField]
        private int _startHour = 7;
        /// <summary>
        /// Clock units in one full day; an hour is 1/24 of it, so 480 gives 20 units per hour.
        /// </summary>
        [SerializeField]
        private int _secondsInDay = 480; // 1 * 60 * 8
        /// <summary>
        /// Минут в секунду
        /// </summary>
        public float DayTimeSpeed = 50.0f;
        public float NightTimeSpeed = 250.0f;
        [HideInInspector]
        public float TimeSpeed = 1.0f;
        public int StartHour
        {
            get
            {
                return _startHour;
            }
        }
        public int SecondsInDay
        {
            get
            {
                return _secondsInDay;
            }
        }
    }
}
