// Stand-in for UnityEngine.Timeline.TimelineAsset (Unity Timeline): a timeline with no tracks; its duration is the fixed
// duration kept in the asset (1 s for a blank one).
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    public class TimelineAsset : PlayableAsset
    {
        [SerializeField] private double _fixedDuration = 1.0;

        /// <summary>
        /// Always the fixed value; Unity derives it from the clips unless in fixed-length mode.
        /// </summary>
        public override double duration
        {
            get { return _fixedDuration; }
        }
    }
}
