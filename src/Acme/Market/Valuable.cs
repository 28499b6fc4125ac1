using System;

namespace Acme.Market
{
    // What a purchase gives: so many of a product (an item uid, or "Dublon").
    [Serializable]
    public class Valuable
    {
        public Product Product;
        public int Amount;
    }
}
