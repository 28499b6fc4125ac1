/*
 * A crafting recipe: its uid, kind, level, times, costs, experience and display data, the result
 * it gives, the ingredients it uses and the tools it needs. Items links its Result and Ingredients
 * to their items.
 */
using System;
using Things.Enums;

namespace Things.Models
{
    [Serializable]
    public class Recipe
    {
        public string Uid;
        public string Type;
        public RecipeClass Kind;
        public int Level;
        public int Time;
        public int SpeedUpTime;
        public int UnlockCost;
        public int Exp;
        public string Icon;
        public string Requirement = string.Empty;
        public bool IsVisible = true;
        public int Order;
        public Ingredient Result;
        public Ingredient[] Ingredients = new Ingredient[0];
        public ThingType[] Tools = new ThingType[0];
    }
}
