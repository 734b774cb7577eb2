/*
 * Stand-in for the maker's helper library BRASATEC.Extensions.Core, which no registry serves:
 * only the sequence helpers that BRASATEC.Analysis.Mathematics calls, written from those callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Extensions.Core
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// A new array of the sequence's items.
        /// </summary>
        public static double[] AsArray(this IEnumerable<double> values)
        {
            return values.ToArray();
        }

        /// <summary>
        /// The index of the first item that matches, or -1 where none does.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> values, Func<T, bool> predicate)
        {
            int index = 0;
            foreach (var value in values)
            {
                if (predicate(value))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }
}
