/*
 * Serializable upgrade data whose Inject resolves each ingredient's Item from the item database.
 */
using System;
using Things.Models;

namespace Survival.Models
{
    [Serializable]
    public class StationUpgrade
    {
        public int Level;
        public int ProcessCount;
        public int Dublons;
        public int TimeCoef;
        public Ingredient[] Ingredients;

        public void Inject(Items db)
        {
            foreach (var ingredient in Ingredients)
            {
                ingredient.Item = db.Get(ingredient.Thing);
            }
        }
    }
}
