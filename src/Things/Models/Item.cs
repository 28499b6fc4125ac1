/*
 * One item's catalogue data: its uid, kind, use, icons, stack size, cost and what happens when it
 * is consumed or built.
 */
using System;
using Things.Enums;

namespace Things.Models
{
    [Serializable]
    public class Item
    {
        /// <summary>
        /// A shared ThingType whose uid is "None".
        /// </summary>
        public static readonly ThingType None = new ThingType("None");

        public ThingType Uid;
        public ThingClass Kind;
        public ThingUse Use;
        public string Icon;
        public string BackgroundIcon;
        public int StackSize = 1;
        public int Durability;
        public int Cost;
        public bool Single;
        public bool IsSpecial;
        public bool IsDesctructable = true;
        public OnConsume OnConsume;
        public OnBuild OnBuild;

        /// <summary>
        /// True only when more than one of the item fits in a stack; the default StackSize of 1
        /// means false.
        /// </summary>
        public bool Stackable => StackSize > 1;

        /// <summary>
        /// Uses ThingType's == operator, so it matches by uid text, and two nulls also match.
        /// </summary>
        public bool Is(ThingType other)
        {
            return Uid == other;
        }
    }
}
