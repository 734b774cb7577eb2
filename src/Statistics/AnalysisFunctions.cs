using BRASATEC.Extensions.Core;
using BRASATEC.Analysis.Mathematics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.Mathematics.Statistics
{
    /// <summary>
    /// Provides normalization, rounding and choice-prediction utilities for sequences of double values.
    /// </summary>
    public static class AnalysisFunctions
    {
        /// <summary>
        /// Normalizes the double elements of the specified sequence so that their sum equals 1.
        /// </summary>
        /// <param name="values">The sequence of double values to normalize; must not be null.</param>
        /// <returns>An array of double values representing the normalized outputs, where each element is the original divided by the sum of all elements.</returns>
        public static double[] Normalize(this IEnumerable<double> values)
        {
            // The sequence is materialized once before use, so lazy sources are enumerated only
            // one time.
            return Normalize(values.AsArray());
        }

        /// <summary>
        /// Converts the specified numeric values into a normalized probability distribution.
        /// </summary>
        /// <param name="values">A list of numeric values to normalize; when it is empty or its values sum to zero, a copy of the values is returned unchanged.</param>
        /// <returns>An array of doubles representing the normalized values, where each element is the original value divided by the sum of all values.</returns>
        public static double[] Normalize(this IList<double> values)
        {
            // An empty input is returned as an empty copy. A single value of 5 becomes 1.
            if (values.Count() == 0)
            {
                return values.AsArray();
            }

            double sum = values.Sum();

            // A zero sum, for example {1, -1}, would divide by zero, so the values are returned as
            // they are.
            if (sum == 0)
            {
                return values.AsArray();
            }

            // Example: {1, 3} gives {0.25, 0.75}. Negative entries can produce shares outside [0,
            // 1].
            return values.Select(d => d / sum).AsArray();
        }

        /// <summary>
        /// Rounds each element of the specified collection of double values to the nearest integer using MidpointRounding.AwayFromZero.
        /// </summary>
        /// <remarks>
        /// Each element is rounded to the nearest integer using MidpointRounding.AwayFromZero; ties are rounded away from zero. Results are returned as an int array in the same order as the input; mutation of the input elements does not occur; precision and range are constrained by the range of int (int.MinValue to int.MaxValue). Examples: 2.5 → 3; −2.5 → −3; 3.5 → 4.
        /// </remarks>
        /// <param name="values">A non-null collection of double values to round; an empty collection yields an empty array.</param>
        /// <returns>An array of int values representing the rounded value of each input element, in the same order.</returns>
        public static int[] Round(this IList<double> values)
        {
            // Convert.ToInt32 throws OverflowException for values beyond int range and for NaN.
            return values.Select(d => Convert.ToInt32(Math.Round(d, MidpointRounding.AwayFromZero))).ToArray();
        }

        /// <summary>
        /// Selects the index of the first element matching the maximal element of the values sequence.
        /// </summary>
        /// <remarks>
        /// Assumes <paramref name="values"/> is non-null and non-empty; if multiple equal maxima occur, returns the index of the first such element. Time O(n) due to a max pass plus a linear scan to locate the index.
        /// </remarks>
        /// <param name="values">Non-null sequence of values; the element equal to the computed maximum is the target.</param>
        /// <returns>The zero-based index of the first occurrence of the maximum in <paramref name="values"/>.</returns>
        public static int FirstChoice(this IList<double> values)
        {
            // Max throws on an empty list. When values contain NaN, Max returns NaN and the NaN
            // equality never matches.
            var max = values.Max();
            return values.IndexOf(x => x == max);
        }

        /// <summary>
        /// Computes the predicted probabilities for each row of a design matrix by applying the softmax function to the linear predictor (design * utilities).
        /// </summary>
        /// <remarks>
        /// Preconditions: <paramref name="design"/> and <paramref name="utilities"/> must conform (columns of design equal Length of utilities) and must not be <see langword="null"/>. Result elements are non-negative and sum to 1, subject to standard double-precision rounding; non-finite values in the linear predictor propagate. Complexity is proportional to the number of design cells; intermediate predictions are materialized.
        /// </remarks>
        /// <param name="design">Matrix of covariate values; rows are observations and columns are predictors. Column count must equal the Length of <paramref name="utilities"/>; <paramref name="design"/> must be non-null.</param>
        /// <param name="utilities">Vector of linear predictor coefficients; Length must equal the number of columns in <paramref name="design"/>. The vector must not be null.</param>
        /// <returns>Array of probabilities, one per row of <paramref name="design"/>.</returns>
        public static double[] ComputeYHat(this double[,] design, double[] utilities)
        {
            // The utilities are exponentiated and normalized as a softmax over rows. Large
            // utilities overflow Exp to infinity and then give NaN shares. A single row gives 1.
            return MathFunctions.Exp(LinearAlgebra.Multiply(design, utilities)).Normalize();
        }

        /// <summary>
        /// Projects each row of the provided design matrix onto the utilities vector and converts the scores into normalized probability estimates via exponential weighting and normalization.
        /// </summary>
        /// <remarks>
        /// Design must have as many columns as Length of the utilities collection; no additional validation of dimension equality is performed. Each element of the returned array lies in the closed interval [0, 1] and the elements sum to 1, subject to floating-point rounding.
        /// </remarks>
        /// <param name="design">A matrix whose rows represent observations and where each column corresponds to an utility component.</param>
        /// <param name="utilities">An ordered collection of double values against which each row of the design matrix is projected.</param>
        /// <returns>An array of double values where each element is the exponential of the projection of the corresponding row in the design matrix onto the utilities vector, normalized such that all elements sum to one.</returns>
        public static double[] ComputeYHat(this double[][] design, double[] utilities)
        {
            // The jagged overload behaves the same way as the rectangular one.
            return MathFunctions.Exp(LinearAlgebra.Multiply(design, utilities)).Normalize();
        }
    }
}
