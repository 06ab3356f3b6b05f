/*
 * Returns the zero-based position of the first element that matches the predicate, or -1 if none
 * match. For example, an odd-number test on [2, 4, 5] returns 2.
 */
using System;
using System.Collections.Generic;

namespace Battle_Royale
{
    public static class IndexOfEx
    {
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var i = 0;
            foreach (var element in source)
            {
                if (predicate(element))
                    return i;
                i++;
            }
            return -1;
        }
    }
}
