using System;

namespace Acme.Market
{
    // A store product: its uid, price, whether it can be bought again, and its reward.
    [Serializable]
    public class Goods
    {
        public string Uid;
        public int Price;
        public bool Consumable;
        public Valuable[] Reward;

        public Goods(string uid, int price, bool consumable, Valuable[] reward)
        {
            Uid = uid;
            Price = price;
            Consumable = consumable;
            Reward = reward;
        }
    }
}
