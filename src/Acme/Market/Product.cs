/*
 * A product named only by its uid, as used in Valuable rewards.
 */
using System;

namespace Acme.Market
{
    [Serializable]
    public class Product
    {
        public string Uid;

        public Product(string uid)
        {
            Uid = uid;
        }
    }
}
