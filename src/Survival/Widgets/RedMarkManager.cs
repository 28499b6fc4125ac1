using Construct.Controllers;
using Things.Models;

namespace Survival.Widgets
{
    // Tells the crafting list about one-of-a-kind constructions: a recipe whose result may be built only once,
    // and whether it is built already (on the raft or waiting in a chest).
    public class RedMarkManager
    {
        private readonly Builder _builder;

        public RedMarkManager(Builder builder)
        {
            _builder = builder;
        }

        public bool IsSingle(Recipe item)
        {
            return item != null && item.Result != null && item.Result.Item != null && item.Result.Item.Single;
        }

        public bool IsBuilded(Recipe item)
        {
            if (item == null || item.Result == null)
            {
                return false;
            }

            var uid = item.Result.Thing.Uid;
            return _builder.IsItemAlreadyBuilded(uid) || _builder.IsItemInChest(uid);
        }
    }
}
