/*
 * Designer data for one quest condition; visible conditions supply the HUD counter targets and
 * icon.
 */
using System;
using UnityEngine;
using Things.Models;
using Zenject;
using Quests.Enums;

namespace Quests
{
    [Serializable]
    public class QuestConditionEntry
    {
        public string Key;
        public string KeyIcon;
        public bool IsBaseStep;
        public bool InInventory;
        public bool Visible;

        public ValueKeyEnum ValueKey;

        public double Value;
    }
}
