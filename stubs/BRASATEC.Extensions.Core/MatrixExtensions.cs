/*
 * Stand-in for the maker's helper library BRASATEC.Extensions.Core, which no registry serves:
 * only the matrix helpers that BRASATEC.Analysis.Mathematics calls, written from those callers.
 */
using System;

namespace BRASATEC.Extensions.Core
{
    public static class MatrixExtensions
    {
        /// <summary>
        /// A square jagged matrix of default values.
        /// </summary>
        public static T[][] AllocateMatrix<T>(int size)
        {
            return AllocateMatrix<T>(size, size);
        }

        /// <summary>
        /// A jagged matrix of rows x columns default values.
        /// </summary>
        public static T[][] AllocateMatrix<T>(int rows, int columns)
        {
            var matrix = new T[rows][];
            for (int i = 0; i < rows; i++)
            {
                matrix[i] = new T[columns];
            }
            return matrix;
        }

        public static int RowCount(this double[,] matrix)
        {
            return matrix.GetLength(0);
        }

        public static int ColumnCount(this double[,] matrix)
        {
            return matrix.GetLength(1);
        }

        public static int RowCount(this double[][] matrix)
        {
            return matrix.Length;
        }

        /// <summary>
        /// The length of the first row, or 0 when there are no rows.
        /// </summary>
        public static int ColumnCount(this double[][] matrix)
        {
            return matrix.Length == 0 ? 0 : matrix[0].Length;
        }

        public static double[,] Copy(this double[,] matrix)
        {
            return (double[,])matrix.Clone();
        }

        /// <summary>
        /// A deep copy: every row is copied as well.
        /// </summary>
        public static double[][] Copy(this double[][] matrix)
        {
            var copy = new double[matrix.Length][];
            for (int i = 0; i < matrix.Length; i++)
            {
                copy[i] = (double[])matrix[i].Clone();
            }
            return copy;
        }

        /// <summary>
        /// Puts value on the diagonal and 0 everywhere else.
        /// </summary>
        public static void InitializeIdentity(this double[,] matrix, double value)
        {
            for (int i = 0; i < matrix.RowCount(); i++)
            {
                for (int j = 0; j < matrix.ColumnCount(); j++)
                {
                    matrix[i, j] = i == j ? value : 0.0;
                }
            }
        }

        /// <summary>
        /// Puts value on the diagonal and 0 everywhere else.
        /// </summary>
        public static void InitializeIdentity(this double[][] matrix, double value)
        {
            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    matrix[i][j] = i == j ? value : 0.0;
                }
            }
        }

        public static void InitializeZero(this double[] vector)
        {
            Array.Clear(vector, 0, vector.Length);
        }
    }
}
