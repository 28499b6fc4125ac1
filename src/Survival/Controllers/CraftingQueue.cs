using System.Linq;
using Containers.Controllers;
using Things.Models;
using Zenject;

namespace Survival.Controllers
{
    // Crafts a recipe from the backpack: Check says whether the ingredients and the room for the result are there,
    // Apply takes the ingredients and puts the result.
    public class CraftingQueue
    {
        private readonly StackContainer _backpack;

        public CraftingQueue([Inject(Id = "Backpack")] StackContainer backpack)
        {
            _backpack = backpack;
        }

        public bool Check(Recipe recipe, int quantity)
        {
            return Ingredients(recipe).All(i => _backpack.Count(i.Thing) >= i.Amount * quantity)
                   && _backpack.IsEnoughSpace(recipe.Result.Thing, recipe.Result.Amount * quantity);
        }

        public void Apply(Recipe recipe, int quantity)
        {
            foreach (var ingredient in Ingredients(recipe))
            {
                _backpack.Remove(ingredient.Thing, ingredient.Amount * quantity);
            }

            _backpack.Put(recipe.Result.Thing, recipe.Result.Amount * quantity);
        }

        private static Ingredient[] Ingredients(Recipe recipe)
        {
            return recipe.Ingredients.Where(i => !string.IsNullOrEmpty(i.Thing.Uid)).ToArray();
        }
    }
}
