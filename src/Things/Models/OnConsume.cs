/*
 * The effect of consuming an item: hunger and thirst values, whether the item is removed (true by
 * default), and the uid of a replacement item.
 */
using System;

namespace Things.Models
{
    [Serializable]
    public class OnConsume
    {
        public int Hunger;
        public int Thirst;
        public bool Remove = true;
        public string Replacement;
    }
}
