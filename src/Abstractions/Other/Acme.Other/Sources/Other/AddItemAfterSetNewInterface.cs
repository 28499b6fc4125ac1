/*
 * Collects pending item names and quantities from two static five-slot arrays, paired by index.
 * When Zenject initializes it, every entry with a non-empty name is passed to the injected shop
 * manager as one ItemsExchange batch. Other code must fill the arrays before Initialize runs.
 */
using DefaultNamespace.ModernShop;
using static Survival.Controllers.InventoryObserver;
using Zenject;

namespace Other
{
    public class AddItemAfterSetNewInterface : IInitializable
    {
        private readonly ModernShopManager _modernShop;
        
        public static string[] Item = new string[5];
        public static int[] Quantity = new int[5];
        
        public AddItemAfterSetNewInterface(ModernShopManager modernShop)
        {
            _modernShop = modernShop;
        }
        
        public void Initialize()
        {
            ItemsExchange items = new ItemsExchange();
            for (int i = 0; i < Item.Length; i++)
            {
                if (!string.IsNullOrEmpty(Item[i]))
                {
                    items.Items.Add(Item[i]);
                    items.Quantity.Add(Quantity[i]);
                }
            }

            // An empty batch is never sent to the shop.
            if (items.Items.Count > 0)
            {
                _modernShop.AddItems(items);
            }
        }
    }
}
