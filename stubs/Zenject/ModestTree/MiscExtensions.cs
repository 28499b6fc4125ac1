// Stand-in for ModestTree.MiscExtensions (Zenject 5's helper library): the dictionary helper that the game calls.
using System.Collections.Generic;

namespace ModestTree
{
    public static class MiscExtensions
    {
        public static TVal GetValueAndRemove<TKey, TVal>(this IDictionary<TKey, TVal> dictionary, TKey key)
        {
            TVal value = dictionary[key];
            dictionary.Remove(key);
            return value;
        }
    }
}
