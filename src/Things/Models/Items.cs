/*
 * A Unity asset listing items and recipes. It builds a uid-to-item dictionary only when needed,
 * and at the same time links each recipe's result and ingredients to their items. Get and
 * GetRecipe both rebuild first when the list size has changed, and OnEnable drops the dictionary
 * so it is built again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Things.Models
{
    [CreateAssetMenu(menuName = "Survival/Items", fileName = "Items")]
    public class Items : ScriptableObject
    {
        [SerializeField]
        private List<Item> _list = new List<Item>();

        [SerializeField]
        private List<Recipe> _recipes = new List<Recipe>();

        private Dictionary<string, Item> _byUid;
        /// <summary>
        /// The item count when the dictionary was built, or -1 when it has not been built.
        /// </summary>
        private int _indexed = -1;

        public List<Item> List => _list;

        public List<Recipe> Recipes
        {
            get
            {
                Initialize();
                return _recipes;
            }
        }

        /// <summary>
        /// Clears the dictionary when Unity enables the asset, so the next lookup builds it again.
        /// </summary>
        private void OnEnable()
        {
            _byUid = null;
            _indexed = -1;
        }

        public Item Get(ThingType uid)
        {
            // A null ThingType gives null without touching the dictionary.
            return ReferenceEquals(uid, null) ? null : Get(uid.Uid);
        }

        public Item Get(string uid)
        {
            Initialize();

            if (string.IsNullOrEmpty(uid))
            {
                return null;
            }

            Item item;
            // An unknown uid logs a warning and returns null, because TryGetValue leaves item at
            // its default.
            if (!_byUid.TryGetValue(uid, out item))
            {
                Debug.LogWarning("[Items] unknown item: " + uid);
            }

            return item;
        }

        public Recipe GetRecipe(string uid)
        {
            Initialize();
            // Looks for a recipe with this uid first, and falls back to the first recipe whose
            // result's thing has this uid.
            return _recipes.FirstOrDefault(r => r.Uid == uid) ??
                   _recipes.FirstOrDefault(r => r.Result != null && r.Result.Thing != null && r.Result.Thing.Uid == uid);
        }

        private void Initialize()
        {
            // The dictionary is rebuilt only when it is missing or the number of items has changed
            // since it was built.
            if (_byUid != null && _indexed == _list.Count)
            {
                return;
            }

            _indexed = _list.Count;
            _byUid = new Dictionary<string, Item>();
            foreach (Item item in _list)
            {
                if (item != null && item.Uid != null && !string.IsNullOrEmpty(item.Uid.Uid))
                {
                    // Items with a null or empty uid are skipped. If two items share a uid, the
                    // later one wins.
                    _byUid[item.Uid.Uid] = item;
                }
            }

            foreach (Recipe recipe in _recipes)
            {
                Link(recipe.Result);
                foreach (Ingredient ingredient in recipe.Ingredients)
                {
                    Link(ingredient);
                }
            }
        }

        private void Link(Ingredient ingredient)
        {
            if (ingredient != null && ingredient.Thing != null && !string.IsNullOrEmpty(ingredient.Thing.Uid))
            {
                // Sets the ingredient's Item to the matching item, or to null when the uid is
                // unknown.
                _byUid.TryGetValue(ingredient.Thing.Uid, out ingredient.Item);
            }
        }
    }
}
