using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Provides density accessors for dense double arrays.
    /// </summary>
    /// <remarks>
    /// This class exposes helpers that compute the ratio of nonzero entries to total entries ("density") of a vector or rectangular matrix.
    /// No configuration, state, or side effects are involved; all computations are pure functions over the provided array, making results deterministic and repeatable for identical inputs.
    /// </remarks>
    public static class DensityExtensions
    {
        /// <summary>
        /// Computes the density of a <see cref="double"/>[][] matrix as the ratio of non-zero entries to total entries.
        /// </summary>
        /// <remarks>
        /// The density is computed by counting non-zero elements row by row and dividing by the product of row count and column count (rows × columns).
        /// All elements are tested with exact floating-point equality <c>!= 0</c>; NaN values are treated as non-zero.
        /// Complexity is O(rows × cols); the outer and inner loops run for the full dimensions (matrix size assumed rectangular).
        /// </remarks>
        /// <param name="matrix">A non-null, non-empty, rectangular 2D array of <see cref="double"/> values; entries are checked against exact zero using <c>!= 0</c>.</param>
        /// <returns>The density of the matrix, in the closed interval [0, 1].</returns>
        public static double ComputeDensity(this double[][] matrix)
        {
            // Dimensions come from the extension helpers, so a jagged input whose rows are shorter
            // than ColumnCount throws on indexing.
            int rowCount = matrix.RowCount();
            int columnCount = matrix.ColumnCount();

            double total = 0;
            for (int i = 0; i < rowCount; ++i)
            {
                for (int j = 0; j < columnCount; ++j)
                {
                    // NaN compares unequal to zero and counts as non-zero, while -0.0 counts as
                    // zero.
                    if (matrix[i][j] != 0)
                    {
                        total++;
                    }
                }
            }

            // A matrix with no rows or no columns divides 0 by 0 and returns NaN.
            return total / (rowCount * columnCount);
        }

        /// <summary>
        /// Computes the density of a double array, where density is defined as the proportion of non-zero elements among all elements.
        /// </summary>
        /// <remarks>
        /// <para>Complexity: O(n), one pass over the array.</para>
        /// <para>Exactness: relies on exact floating-point not-equal-to-zero checks; any non-zero value, including negative numbers and NaN, counts as 1.</para>
        /// <para>Preconditions: the array must contain at least one element; an empty array yields NaN.</para>
        /// </remarks>
        /// <param name="vector">A non-empty double array.</param>
        /// <returns>The ratio of non-zero elements to the array length in the range [0, 1].</returns>
        public static double ComputeDensity(this double[] vector)
        {
            double total = 0;
            for (int i = 0; i < vector.Length; ++i)
            {
                if (vector[i] != 0)
                {
                    ++total;
                }
            }

            // An empty vector divides 0 by 0 and returns NaN instead of throwing.
            return total / vector.Length;
        }
    }
}
