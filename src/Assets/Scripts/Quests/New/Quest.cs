/*
 * Serializable quest definition: types, interactable step groups, rewards, conditions, starting
 * items, interaction objects and the EventStart rule that EventQuestStarter parses. LastStepNumber
 * is the only computed member.
 */
using System;
using Things.Models;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Quests
{
    using InteractableInterface;
    using Object = UnityEngine.Object;
    using UnityEngine.Serialization;

    [Serializable]
    public class Quest
    {
        /// <summary>
        /// Data saved under the old field name "Name" still loads into Uid.
        /// </summary>
        [FormerlySerializedAs("Name")] public string Uid;

        public List<QuestType> QuestTypes = new List<QuestType>();

        public List<SelectSteps> InteractableSelect = new List<SelectSteps>();

        public Sprite Icon;

        public int Exp;

        public bool Message;

        public bool Quiet;

        public List<Ingredient> Rewards;

        public List<QuestConditionEntry> Conditions;

        public List<string> InteractionObjects = new List<string>();

        public List<Ingredient> ItemsStarts = new List<Ingredient>();

        public int TutorialDelay;

        /// <summary>
        /// Either "name" or "name.N", where N is the stat threshold that EventQuestStarter compares
        /// against.
        /// </summary>
        public string EventStart;

        /// <summary>
        /// Counts main steps across all groups and adds 2; support steps are ignored. For example,
        /// groups with 3 and 1 main steps give 6.
        /// </summary>
        public int LastStepNumber()
        {
            return 
                InteractableSelect.SelectMany(step => step.MainSteps).Count() + 2;
        }

        /// <summary>
        /// The HUD treats Last specially when it is a quest's first type.
        /// </summary>
        [Serializable]
        public enum Type
        {
            Other,
            Island,
            Build,
			BuildInStation,
            Anchor,
            Last,
            Superbox,
            Main
        }
    }

    [Serializable]
    public class SelectSteps
    {
        public List<Select> SupportSteps = new List<Select>();

        public List<Select> MainSteps = new List<Select>();
    }

    [Serializable]
    public class QuestType
    {
        public Quest.Type Type;
        public string Parameter;
        /// <summary>
        /// The parameterless form gives Other with an empty parameter.
        /// </summary>
        public QuestType()
        {
            Type = Quest.Type.Other;
            Parameter = string.Empty;
        }

        public QuestType(Quest.Type type, string parameter)
        {
            Type = type;
            Parameter = parameter;
        }
    }
}
