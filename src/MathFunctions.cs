using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Provides mathematical functions.
    /// </summary>
    public static class MathFunctions
    {
        /// <summary>
        /// Compute the factorial of the specified integer.
        /// </summary>
        /// <param name="x">Integer whose factorial is computed; 0! = 1. For a negative value the factorial of its absolute value is returned with a negative sign.</param>
        /// <returns>Factorial of the specified integer as an integer; 0! returns 1, and for x ≥ 1 the value equals the product of all positive integers up to x.</returns>
        public static int Factorial(this int x)
        {
            // Negative inputs return -(|x|!), which is not a mathematical factorial. Example: -3
            // gives -6.
            int sign = x < 0 ? -1 : 1;
            int xUnsigned = Math.Abs(x);
            int product = 1;

            while (xUnsigned > 1)
            {
                // The int product overflows without an exception from 13! upward, because the code
                // is unchecked, and gives wrapped values.
                product *= xUnsigned--;
            }

            return product * sign;
        }

        /// <summary>
        /// Multiplies each element in the specified collection of values by the given multiplier.
        /// </summary>
        /// <param name="values">The collection of double values to be multiplied. Must not be null.</param>
        /// <param name="multiplier">The scalar value by which each element in <paramref name="values"/> will be multiplied.</param>
        /// <returns>An array of double values where each element is the product of the corresponding element in <paramref name="values"/> and <paramref name="multiplier"/>.</returns>
        public static double[] Multiply(this IList<double> values, double multiplier)
        {
            return values.Select(d => d * multiplier).ToArray();
        }

        /// <summary>
        /// Maps the exponential function to each element of the specified sequence.
        /// </summary>
        /// <remarks>
        /// Each element is processed with the standard double-precision exponential evaluation; results are subject to normal floating-point rounding and ranges. Empty input yields an empty result.
        /// </remarks>
        /// <param name="values">A sequence of double values whose elements are exponentiated; must be non-null.</param>
        /// <returns>An array containing the exponential of each input element, in order.</returns>
        public static IList<double> Exp(this IEnumerable<double> values)
        {
            return values.Select(d => Math.Exp(d)).ToArray();
        }
        /// <summary>
        /// Computes a zero-centered copy of the collection by subtracting the collection's arithmetic mean from each element.
        /// </summary>
        /// <remarks>
        /// The mean is evaluated via LINQ <c>Average()</c> for each element. Empty input yields an empty result. Requires <paramref name="a"/> not null; throws <see cref="ArgumentNullException"/> when <paramref name="a"/> is null.
        /// </remarks>
        /// <param name="a">A non-null sequence of double values.</param>
        /// <returns>A double[] of the same length as <paramref name="a"/>, where each element equals its value minus the mean of the collection values.</returns>
        public static IList<double> ZeroCenter(this IEnumerable<double> a)
        {
            // Average is re-evaluated for every element, making this O(n²), and a lazily produced
            // source is enumerated again on each call.
            return a.Select(d => d - a.Average()).ToArray();
        }
    }
}
