/*
 * An amount of a thing with a durability. Items fills in Item at runtime, and it is not saved.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class Ingredient
    {
        public ThingType Thing;
        public int Amount;
        public int Durability;

        [NonSerialized]
        public Item Item;
    }
}
