/*
 * Asset holding the process timer options (duration in seconds and dublon cost) and the slot
 * limits. GetCosts and GetTimes copy the fields of _timers in order, so index i in those arrays,
 * in GetTimer, and in the buy-more buttons all refer to the same timer. A cost of 0 is what
 * BuyMoreManager treats as a video-unlocked timer.
 */
using UnityEngine;

namespace Survival.Controllers.Windows
{
    [CreateAssetMenu(menuName = "Settings/Processes", fileName = "Processes")]
    public class ProcessesSettings: ScriptableObject
    {
        [Header("Timers")]
        [SerializeField] private ProcessTimer[] _timers;
        [SerializeField] private ProcessTimer[] _paidTimers;
        
        [Header("Android")]
        [SerializeField] private  int _maxStart = 5;
        [SerializeField] private int _maxFinish = 8;
        
        [Header("IOS")]
        [SerializeField] private  int _maxStartIOS = 3;
        [SerializeField] private int _maxFinishIOS = 8;
   
        [SerializeField] private int _maxPremium = 6;
        
        public int MaxPremium => _maxPremium;

        /// <summary>
        /// Base slot limit for non-premium players; ProcessesManager adds bought slots on top.
        /// </summary>
        public int MaxStart => _maxStart;

        /// <summary>
        /// Upper bound for Max; buying is refused once it is reached.
        /// </summary>
        public int MaxFinish => _maxFinish;

        public ProcessTimer GetTimer(int index)
        {
            // Throws for an index outside _timers; callers pass button or stored purchase indices.
            return _timers[index];
        }

        public int[] GetCosts()
        {
            var costs = new int[_timers.Length];
            for (int i = 0; i < costs.Length; i++)
            {
                costs[i] = _timers[i].Cost;
            }
            return costs;
        }

        public int[] GetTimes()
        {
            var times = new int[_timers.Length];
            for (int i = 0; i < times.Length; i++)
            {
                times[i] = _timers[i].Time;
            }
            return times;
        }

        [System.Serializable]
        public class ProcessTimer
        {
            public int Time;
            public int Cost;
        }
     
    }

}
