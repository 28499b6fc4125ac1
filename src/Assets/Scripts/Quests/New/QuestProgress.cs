/*
 * Value structs for quest progress: per-step current and required counts with a finished flag.
 * QuestProgress keeps the step array it is given, not a copy.
 */
using UnityEngine;

namespace Quests
{
    public struct QuestProgress
    {
        public string Uid;
        public StepProgress[] Steps;

        public QuestProgress(string uid, StepProgress[] steps)
        {
            Uid = uid;
            Steps = steps;
        }
    }

    public struct StepProgress
    {
        public string Key;
        public int Now;
        public int Need;
        public bool IsFinish;
        public StepProgress(string key, int now, int need, bool isFinish)
        {
            Key = key;
            Now = now;
            Need = need;
            IsFinish = isFinish;
        }
    }
}
