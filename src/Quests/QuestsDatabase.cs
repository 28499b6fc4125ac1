/*
 * A ScriptableObject asset that lists the quests, with lookup by uid and the subset that has an
 * EventStart.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quests
{
    [CreateAssetMenu(menuName = "Survival/Quests", fileName = "QuestsDatabase")]
    public class QuestsDatabase : ScriptableObject
    {
        [SerializeField]
        private List<Quest> _quests = new List<Quest>();

        public Quest Get(string uid)
        {
            // A linear search; it returns null for an unknown uid and the first match if two
            // quests share a uid.
            return _quests.Find(q => q.Uid == uid);
        }

        // The quests that a statistic event starts (EventQuestStarter).
        public List<Quest> GetEventQuests()
        {
            return _quests.FindAll(q => !string.IsNullOrEmpty(q.EventStart));
        }
    }
}
