/*
 * Runtime state of one quest. It is built from a Quest definition in the Awake state with the
 * current time, or rebuilt from stored fields.
 */
using System;
using System.Collections.Generic;
using Things.Models;
using Quests.Enums;

namespace Quests
{
    [Serializable]
    public class QuestEntry
    {
        public string Uid;

        public long Timestart;

        public QuestState State;

        public List<ConditionEntry> Conditions;

        public List<QuestType> QuestTypes;

        public List<string> InterObjects;

        public bool IsShowed;

        public string Icon;

        public string EventStart;

        /// <summary>
        /// Conditions follow the definition's order, which the HUD counter's index pairing relies
        /// on. Types are copied into new instances, so editing them leaves the definition
        /// untouched.
        /// </summary>
        public QuestEntry(Quest q)
        {
            Uid = q.Uid;
            // Local time expressed in 100-nanosecond ticks.
            Timestart = DateTime.Now.Ticks;
            Conditions = new List<ConditionEntry>();

            State = QuestState.Awake;

            EventStart = q.EventStart;
            foreach (QuestConditionEntry cond in q.Conditions)
            {
                Conditions.Add(new ConditionEntry(cond));
            }

            QuestTypes = new List<QuestType>();

            foreach (QuestType type in q.QuestTypes)
            {
                QuestType entryType = new QuestType(type.Type, type.Parameter);
                QuestTypes.Add(entryType);
            }

            // Only the sprite's name is kept, so the entry can be stored as text.
            Icon = q.Icon.name;

            InterObjects = new List<string>();
            foreach (string objs in q.InteractionObjects)
            {
                InterObjects.Add(objs);
            }
        }

        /// <summary>
        /// Keeps the given lists themselves; EventStart is not set here and stays null.
        /// </summary>
        public QuestEntry(string uid, long timestart, QuestState state, List<ConditionEntry> conditions,
            List<QuestType> questTypes, List<string> interObjects, bool isShowed, string icon)
        {
            Uid = uid;
            Timestart = timestart;
            State = state;
            Conditions = conditions;
            QuestTypes = questTypes;
            InterObjects = interObjects;
            IsShowed = isShowed;
            Icon = icon;
        }
    }
}
