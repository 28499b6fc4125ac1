/*
 * Flattens runtime quest entries into compact serializable structs for JSON storage. QuestsJson
 * maps each QuestEntry, in list order, to a JsonQuestEntry. That struct copies the scalar fields
 * and turns the condition, interaction-object and quest-type lists into arrays. Each
 * ConditionEntry in those conditions becomes an ItemEntry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Quests
{
    using global::Quests;

    [Serializable]
    public class QuestsJson
    {
        public JsonQuestEntry[] Quests;

        public QuestsJson(List<QuestEntry> entries)
        {
            // Array order follows the order of the given list, so entry i of Quests comes from
            // entries[i].
            Quests = entries.Select(entry => new JsonQuestEntry(entry)).ToArray();
        }
    }

    [Serializable]
    public struct JsonQuestEntry
    {
        public string U;
        public long T;
        public ItemEntry[] I;
        public global::Quests.Enums.QuestState S;
        public QuestType[] Qt;
        public string[] InIt;
        public bool Is;
        public string Ic;
        public string ES;
        public JsonQuestEntry(QuestEntry entry)
        {
            U = entry.Uid;
            T = entry.Timestart;
            S = entry.State;
            // The arrays are sized from the list counts and filled with a shared index i, which is
            // reset before each loop.
            I = new ItemEntry[entry.Conditions.Count];
            int i = 0;
            foreach (ConditionEntry ent in entry.Conditions)
            {
                I[i++] = new ItemEntry(ent);
            }

            InIt = new string[entry.InterObjects.Count];

            i = 0;
            foreach (string obj in entry.InterObjects)
            {
                InIt[i++] = obj;
            }
            Qt = new QuestType[entry.QuestTypes.Count];

            i = 0;
            foreach (QuestType type in entry.QuestTypes)
            {
                // QuestType is a class, so Qt holds the same instances as the entry's list, not
                // copies.
                Qt[i++] = type;
            }

            Is = entry.IsShowed;

            Ic = entry.Icon;

            ES = entry.EventStart;
        }
    }

    [Serializable]
    public struct ItemEntry
    {
        public string K;
        public string I;
        public double V;
        public bool A;

        /// <summary>
        /// Only Key, Value, Icon and IsAnalized are kept; the condition's Count is not carried
        /// over.
        /// </summary>
        public ItemEntry(ConditionEntry entry)
        {
            K = entry.Key;
            V = entry.Value;
            I = entry.Icon;
            A = entry.IsAnalized;
        }
    }
}
