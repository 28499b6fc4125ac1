/*
 * Progress record for one condition in a quest entry: its key, icon, value, count and an analysed
 * flag.
 */
using Things.Models;
using UnityEngine;

namespace Quests
{
    [System.Serializable]
    public class ConditionEntry
    {
        public string Key;

        public string Icon;

        public double Value;

        public bool IsAnalized;

        public double Count;

        /// <summary>
        /// Copies only the key, so Icon stays null and Value and Count stay at 0.
        /// </summary>
        public ConditionEntry(QuestConditionEntry entry)
        {
            Key = entry.Key;
        }

        public ConditionEntry(string key, string icon)
        {
            Key = key;
            Icon = icon;
            Value = 0;
            Count = 0;
        }
    }
}
