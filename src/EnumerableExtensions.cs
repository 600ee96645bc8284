using System;
using System.Collections.Generic;

namespace Scales
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The first item of each key, in the order of the sequence.
        /// </summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key)
        {
            var seen = new HashSet<TKey>();
            foreach (var item in source)
            {
                if (seen.Add(key(item)))
                {
                    yield return item;
                }
            }
        }

        /// <summary>
        /// Selects each item; an item whose selector throws is handed to onError and left out.
        /// </summary>
        public static IEnumerable<TResult> TrySelect<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector, Action<T, Exception> onError)
        {
            foreach (var item in source)
            {
                TResult result;
                try
                {
                    result = selector(item);
                }
                catch (Exception e)
                {
                    onError(item, e);
                    continue;
                }
                yield return result;
            }
        }
    }
}
