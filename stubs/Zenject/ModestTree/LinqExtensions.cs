// Stand-in for ModestTree.LinqExtensions (Zenject 5's helper library): the Linq helpers that the game calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ModestTree
{
    public static class LinqExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        public static bool IsEmpty<T>(this IEnumerable<T> enumerable)
        {
            return !enumerable.Any();
        }

        public static bool ContainsItem<T>(this IEnumerable<T> list, T value)
        {
            return list.Contains(value);
        }
    }
}
