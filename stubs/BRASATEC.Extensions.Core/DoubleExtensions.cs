/*
 * Stand-in for the maker's helper library BRASATEC.Extensions.Core, which no registry serves:
 * only the number helpers that BRASATEC.Analysis.Mathematics calls, written from those callers.
 */
using System;

namespace BRASATEC.Extensions.Core
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// False for NaN and for the infinities.
        /// </summary>
        public static bool IsValid(this double value)
        {
            return double.IsFinite(value);
        }

        /// <summary>
        /// The value clamped into [min, max].
        /// </summary>
        public static double Bound(this double value, double min, double max)
        {
            return Math.Min(Math.Max(value, min), max);
        }
    }
}
