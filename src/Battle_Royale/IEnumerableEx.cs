/*
 * Extension methods over sequences: indexed and plain per-element actions, integer and float sums
 * built on ForEach, and a max-by-key selector with an optional comparer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Battle_Royale
{
    public static class IEnumerableEx
    {
        /// <summary>
        /// Passes each element with its zero-based position in enumeration order.
        /// </summary>
        public static void ForEachI<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            var i = 0;
            foreach (T element in source)
            {
                action(element, i);
                i++;
            }
        }
        public static  void ForEach<T>(this IEnumerable<T> source, Action<T> action )
        {
            foreach (T element in source)
            {
                action(element);
            }
        }

        /// <summary>
        /// Accumulates through a local captured by the lambda; an empty sequence yields 0.
        /// </summary>
        public static int Sum(this IEnumerable<int> source)
        {
            var sum = 0;
            source.ForEach(n => sum += n);
            return sum;
        }
        
        public static float Sum(this IEnumerable<float> source)
        {
            var sum = 0f;
            source.ForEach(n => sum += n);
            return sum;
        }
        
        public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            return source.MaxBy(selector, null);
        }
        
        /// <summary>
        /// A null comparer falls back to the default comparer for the key type. The first element
        /// seeds the maximum, and a later one replaces it only when its key is strictly greater, so
        /// ties keep the earliest: keys {2, 5, 5} return the element at index 1. Each key is
        /// computed once per element.
        /// </summary>
        public static TSource MaxBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector, IComparer<TKey> comparer)
        {
            comparer = comparer ?? Comparer<TKey>.Default;

            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    throw new InvalidOperationException("Sequence contains no elements");
                }
                var max = sourceIterator.Current;
                var maxKey = selector(max);
                while (sourceIterator.MoveNext())
                {
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);
                    if (comparer.Compare(candidateProjected, maxKey) > 0)
                    {
                        max = candidate;
                        maxKey = candidateProjected;
                    }
                }
                return max;
            }
        }
    }
}
