using BRASATEC.Analysis.Mathematics.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Provides a collection of extension methods that compute distance metrics for <see cref="IList{Double}"/> sequences.
    /// </summary>
    public static class Functions
    {
        /// <summary>
        /// Computes the Euclidean distance (L2 norm) between two vectors.
        /// </summary>
        /// <remarks>
        /// <para>Performance: O(n) time, where n is the length of the input sequences.</para>
        /// <para>Numerics: Euclidean distance uses standard double-precision floating-point. If <paramref name="pointA"/> and <paramref name="pointB"/> differ in length, an <see cref="ArgumentException"/> is thrown. If either sequence is <see langword="null"/>, a <see cref="NullReferenceException"/> is thrown; infinite or NaN values follow double-precision rules (e.g., NaN propagation).</para>
        /// <para>Note: A matching pair of empty sequences yields 0.</para>
        /// </remarks>
        /// <param name="pointA">First vector. Must not be <see langword="null"/>.</param>
        /// <param name="pointB">Second vector. Must not be <see langword="null"/> and must have the same length as <paramref name="pointA"/>.</param>
        /// <returns>The Euclidean distance between the two vectors.</returns>
        public static double EuclideanDistance(this IList<double> pointA, IList<double> pointB)
        {
            // A NullReferenceException is thrown explicitly rather than ArgumentNullException.
            // Callers that catch by type rely on this.
            if (pointA == null || pointB == null)
            {
                throw new NullReferenceException();
            }

            if (pointA.Count != pointB.Count)
            {
                throw new ArgumentException("Both collections must have the same length");
            }

            double sum = 0;
            // Squaring the differences makes the sum order-independent in sign. Very large values
            // can overflow to infinity before the square root.
            for (int i = 0; i < pointA.Count; ++i)
            {
                double diff = pointA[i] - pointB[i];
                sum += diff * diff;
            }

            return Math.Sqrt(sum);
        }

        /// <summary>
        /// Computes the Euclidean length (L2 norm) of a point, i.e. its distance from the origin.
        /// </summary>
        /// <param name="pointA">Non-null sequence of double values representing the point.</param>
        /// <returns>The Euclidean distance between the point and the origin.</returns>
        public static double EuclideanDistance(this IList<double> pointA)
        {
            if (pointA == null)
            {
                throw new NullReferenceException();
            }

            // Example: {3, 4} gives sqrt(9 + 16) = 5. An empty list gives 0.
            return Math.Sqrt(pointA.Sum(x => x * x));
        }

        /// <summary>
        /// Computes the generalized norm of order <paramref name="power"/> for a coordinate sequence.
        /// </summary>
        /// <remarks>
        /// <para>The absolute value of each coordinate is raised to <paramref name="power"/>, the results are summed, and the sum is raised to 1 / <paramref name="power"/>.</para>
        /// <para>When <paramref name="power"/> is 0, every coordinate contributes 1 and the exponent 1 / <paramref name="power"/> is infinite. For a <see langword="null"/> input a <see cref="NullReferenceException"/> is thrown.</para>
        /// </remarks>
        /// <param name="pointA">A non-null collection of double values representing the coordinates of the point.</param>
        /// <param name="power">The power to which each coordinate is raised before summation.</param>
        /// <returns>A double representing the root of the sum of the specified coordinates raised to the specified power.</returns>
        public static double EuclideanDistance(this IList<double> pointA, int power)
        {
            if (pointA == null)
            {
                throw new NullReferenceException();
            }

            // The coordinates are made absolute, so {-1, 1} with power 1 sums to 2 and odd powers
            // keep the base non-negative. Power 0 sums Count ones raised to infinity.
            return Math.Pow(pointA.Sum(x => Math.Pow(Math.Abs(x), power)), 1d / power);
        }

        /// <summary>
        /// Computes the L1 (Manhattan) distance between two vectors.
        /// </summary>
        /// <remarks>
        /// Neither argument may be null, and both must have the same length. Time O(n), memory O(1) extra. Values are summed in the collection’s natural order; with double inputs the result is a double-precision sum, rounding may occur as normal for floating-point addition.
        /// </remarks>
        /// <param name="pointA">First vector; must be non-null.</param>
        /// <param name="pointB">Second vector; must be non-null and have the same length as <paramref name="pointA"/>.</param>
        /// <returns>The non-negative L1 distance between <paramref name="pointA"/> and <paramref name="pointB"/>.</returns>
        public static double ManhattanDistance(this IList<double> pointA, IList<double> pointB)
        {
            if (pointA == null || pointB == null)
            {
                throw new NullReferenceException();
            }

            if (pointA.Count != pointB.Count)
            {
                throw new ArgumentException("Both collections must have the same length");
            }

            // The lambda indexes pointB by position, so both lists must be indexable in the same
            // order.
            return pointA.Select((x, i) => Math.Abs(x - pointB[i])).Sum();
        }

        /// <summary>
        /// Computes the squared Euclidean (L2) distance between two points.
        /// </summary>
        /// <param name="pointA">The first point.</param>
        /// <param name="pointB">The second point.</param>
        /// <returns>A double value representing the squared Euclidean distance between the two points.</returns>
        /// <exception cref="NullReferenceException">Thrown when <c>pointA</c> or <c>pointB</c> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Thrown when <c>pointA</c> and <c>pointB</c> have a different number of dimensions.</exception>
        public static double EuclideanDistanceSquared(this IList<double> pointA, IList<double> pointB)
        {
            if (pointA == null || pointB == null)
            {
                throw new NullReferenceException();
            }

            if (pointA.Count != pointB.Count)
            {
                throw new ArgumentException("Both collections must have the same length");
            }

            double sum = 0;
            for (int i = 0; i < pointA.Count; ++i)
            {
                double diff = pointA[i] - pointB[i];
                sum += diff * diff;
            }

            // This skips the square root of EuclideanDistance, which is cheaper when only
            // comparisons are needed. The ordering is the same.
            return sum;
        }

        /// <summary>
        /// Computes the Gower distance between two vectors; the sum of weighted absolute deviations for numeric coordinates and unit mismatches for categorical coordinates, divided by the number of coordinates.
        /// </summary>
        /// <param name="pointA">Vector for the first point.</param>
        /// <param name="pointB">Vector for the second point.</param>
        /// <param name="isCategorical">Optional mask indicating whether each coordinate is categorical; when null, all coordinates are treated as numeric.</param>
        /// <param name="continuousWeight">Weight for numeric coordinate terms, defaulting to 1; this weight multiplies absolute differences.</param>
        /// <returns>Gower distance between pointA and pointB.</returns>
        /// <exception cref="NullReferenceException">Thrown if either vector is null.</exception>
        /// <exception cref="ArgumentException">Thrown if the vector lengths differ, or if <paramref name="isCategorical"/> is provided with a length different from that of the vectors.</exception>
        public static double GowerDistance(
            this IList<double> pointA,
            IList<double> pointB,
            IList<bool> isCategorical = null,
            double continuousWeight = 1)
        {
            if (pointA == null || pointB == null)
            {
                throw new NullReferenceException();
            }

            if (pointA.Count != pointB.Count)
            {
                throw new ArgumentException("Both collections must have the same length");
            }

            if (isCategorical == null)
            {
                // A null mask becomes an all-numeric mask, so every coordinate uses the weighted
                // absolute difference.
                isCategorical = Enumerable.Repeat(false, pointA.Count).ToArray();
            }
            else if (pointA.Count != isCategorical.Count)
            {
                throw new ArgumentException("The collection of categoricals must have the same length as the other collections");
            }
            double sum = 0;
            for (int i = 0; i < pointA.Count; ++i)
            {
                if (isCategorical[i])
                {
                    if (pointA[i] != pointB[i])
                    {
                        // A categorical mismatch costs exactly 1 whatever the size of the
                        // difference. NaN always counts as a mismatch.
                        sum += 1;
                    }
                }
                else
                {
                    // Numeric differences are not range-scaled here, so callers must pre-scale
                    // features to keep them comparable with the unit categorical term.
                    sum += Math.Abs(pointA[i] - pointB[i]) * continuousWeight;
                }
            }

            // Example: numeric |2-5|=3 plus one categorical mismatch gives 4/2 = 2. Empty vectors
            // give 0/0 = NaN.
            return sum / pointA.Count;
        }
    }
}
