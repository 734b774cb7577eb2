/*
 * Tests the matrix and vector operations in both rectangular (double[,]) and jagged (double[][])
 * forms, asserting that the two forms agree on the same inputs. Helpers copy a rectangular matrix
 * into a new jagged one and compare matrices entry by entry within 1e-12. Cases cover determinant
 * and inverse with row swaps and singular inputs, products, sums, transposes and the Cholesky
 * factor. Several assertions confirm that inputs are left unchanged.
 */
using System;
using BRASATEC.Analysis.Mathematics.Statistics;
using Xunit;

namespace BRASATEC.Analysis.Mathematics.Tests
{
    public class LinearAlgebraTests
    {
        /// <summary>
        /// Builds fresh rows, so the jagged copy shares no storage with its source and a mutation
        /// check on one form cannot affect the other.
        /// </summary>
        private static double[][] Jagged(double[,] matrix)
        {
            var jagged = new double[matrix.GetLength(0)][];
            for (int i = 0; i < jagged.Length; i++)
            {
                jagged[i] = new double[matrix.GetLength(1)];
                for (int j = 0; j < jagged[i].Length; j++)
                {
                    jagged[i][j] = matrix[i, j];
                }
            }
            return jagged;
        }

        /// <summary>
        /// Comparing dimensions here also catches a column-count mismatch when there are no rows,
        /// which the jagged comparison cannot see.
        /// </summary>
        private static void AssertClose(double[,] expected, double[,] actual)
        {
            Assert.Equal(expected.GetLength(0), actual.GetLength(0));
            Assert.Equal(expected.GetLength(1), actual.GetLength(1));
            AssertClose(Jagged(expected), Jagged(actual));
        }

        private static void AssertClose(double[][] expected, double[][] actual)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i].Length, actual[i].Length);
                for (int j = 0; j < expected[i].Length; j++)
                {
                    // The double third argument is an absolute tolerance, unlike the integer
                    // precision in decimal places used by the Assert.Equal(..., 12) calls.
                    Assert.Equal(expected[i][j], actual[i][j], 1e-12);
                }
            }
        }

        [Fact]
        public void DeterminantAndInverse_OfAnInvertibleMatrix()
        {
            double[,] matrix = { { 4, 7 }, { 2, 6 } };
            double[,] expected = { { 0.6, -0.7 }, { -0.2, 0.4 } };
            double[,] identity = { { 1, 0 }, { 0, 1 } };

            // 4·6 − 7·2 = 10, and the inverse is the adjugate [[6, −7], [−2, 4]] divided by 10.
            Assert.Equal(10, matrix.Determinant(), 12);
            Assert.Equal(10, Jagged(matrix).Determinant(), 12);
            AssertClose(expected, matrix.Inverse());
            AssertClose(Jagged(expected), Jagged(matrix).Inverse());
            AssertClose(identity, matrix.Inverse().Multiply(matrix));
            AssertClose(Jagged(identity), Jagged(matrix).Inverse().Multiply(Jagged(matrix)));
            // The original entries survive the inversions above, so Inverse is expected to leave
            // its input unchanged.
            Assert.Equal(new double[,] { { 4, 7 }, { 2, 6 } }, matrix);
        }

        [Fact]
        public void DeterminantAndInverse_PivotRejectSingularAndNonSquareMatrices()
        {
            double[,] swap = { { 0, 1 }, { 1, 0 } };
            // Eliminating the first column with row 0 turns row 1 into (0, 0, −1) and row 2 into
            // (0, 1, 1), so the second pivot is zero unless rows are swapped; the determinant is
            // 1·1 − 2·3 + 3·2 = 1.
            double[,] zeroPivotPartway = { { 1, 2, 3 }, { 2, 4, 5 }, { 1, 3, 4 } };
            // Swapping the rows of the identity flips the determinant's sign to −1, and the matrix
            // is its own inverse.
            Assert.Equal(-1, swap.Determinant());
            Assert.Equal(-1, Jagged(swap).Determinant());
            Assert.Equal(1, zeroPivotPartway.Determinant(), 12);
            Assert.Equal(1, Jagged(zeroPivotPartway).Determinant(), 12);
            AssertClose(swap, swap.Inverse());
            AssertClose(Jagged(swap), Jagged(swap).Inverse());
            // Its determinant is 1·(−24) − 2·(−20) + 3·(−5) = 1, so the inverse has the integer
            // entries of the adjugate.
            double[,] pivoted = { { 1, 2, 3 }, { 0, 1, 4 }, { 5, 6, 0 } };
            AssertClose(new double[,] { { -24, 18, 5 }, { 20, -15, -4 }, { -5, 4, 1 } }, pivoted.Inverse());
            AssertClose(Jagged(new double[,] { { -24, 18, 5 }, { 20, -15, -4 }, { -5, 4, 1 } }), Jagged(pivoted).Inverse());

            // The second row is twice the first; singularLast has a zero only at its final pivot,
            // so its failure comes from the last elimination step.
            double[,] singular = { { 1, 2 }, { 2, 4 } };
            double[,] singularLast = { { 1, 0 }, { 0, 0 } };
            Assert.Equal(0, singular.Determinant());
            Assert.Equal(0, Jagged(singular).Determinant());
            Assert.Throws<CannotInvertMatrixException>(() => singular.Inverse());
            Assert.Throws<CannotInvertMatrixException>(() => Jagged(singular).Inverse());
            Assert.Throws<CannotInvertMatrixException>(() => singularLast.Inverse());
            Assert.Throws<CannotInvertMatrixException>(() => Jagged(singularLast).Inverse());

            double[,] nonSquare = { { 1, 2, 3 }, { 4, 5, 6 } };
            // xUnit's Assert.Throws requires the exact type, so these pass only when a plain
            // Exception is thrown, not a subclass of it.
            Assert.Throws<Exception>(() => nonSquare.Inverse());
            Assert.Throws<Exception>(() => Jagged(nonSquare).Inverse());
            Assert.Throws<Exception>(() => nonSquare.Determinant());
            Assert.Throws<Exception>(() => Jagged(nonSquare).Determinant());
        }

        [Fact]
        public void Products_MultiplyMatricesAndVectors()
        {
            // a·b = [[1+0+6, 0+2+6], [4+0+12, 0+5+12]] = [[7, 8], [16, 17]]; PMultiply is expected
            // to agree with Multiply in every form.
            double[,] a = { { 1, 2, 3 }, { 4, 5, 6 } };
            double[,] b = { { 1, 0 }, { 0, 1 }, { 2, 2 } };
            double[,] ab = { { 7, 8 }, { 16, 17 } };
            double[] v = { 1, 1, 1 };
            double[] w = { 1, 2 };

            AssertClose(ab, a.Multiply(b));
            AssertClose(ab, a.PMultiply(b));
            AssertClose(Jagged(ab), Jagged(a).Multiply(Jagged(b)));
            AssertClose(Jagged(ab), Jagged(a).PMultiply(Jagged(b)));
            // a·v sums each row: 1+2+3 = 6 and 4+5+6 = 15.
            Assert.Equal(new double[] { 6, 15 }, a.Multiply(v));
            Assert.Equal(new double[] { 6, 15 }, a.PMultiply(v));
            Assert.Equal(new double[] { 6, 15 }, Jagged(a).Multiply(v));
            Assert.Equal(new double[] { 6, 15 }, Jagged(a).PMultiply(v));
            // w acts as a row vector: 1·(1, 2, 3) + 2·(4, 5, 6) = (9, 12, 15).
            Assert.Equal(new double[] { 9, 12, 15 }, w.Multiply(a));
            Assert.Equal(new double[] { 9, 12, 15 }, w.PMultiply(a));
            Assert.Equal(new double[] { 9, 12, 15 }, w.Multiply(Jagged(a)));
            Assert.Equal(new double[] { 9, 12, 15 }, w.PMultiply(Jagged(a)));
            Assert.Equal(32, new double[] { 1, 2, 3 }.Dot(new double[] { 4, 5, 6 }));

            double[,] k = { { 1, 2 } };
            double[,] l = { { 0, 1 }, { 1, 0 } };
            // Each entry of k scales a copy of l, so 1·l and 2·l side by side give the 2×4 result.
            double[,] kl = { { 0, 1, 0, 2 }, { 1, 0, 2, 0 } };
            AssertClose(kl, k.Kronecker(l));
            AssertClose(Jagged(kl), Jagged(k).Kronecker(Jagged(l)));
            // The vector form places 1·(3, 4) then 2·(3, 4) end to end.
            Assert.Equal(new double[] { 3, 4, 6, 8 }, new double[] { 1, 2 }.Kronecker(new double[] { 3, 4 }));
        }

        [Fact]
        public void Products_RejectMismatchedDimensions()
        {
            double[,] a = { { 1, 2, 3 }, { 4, 5, 6 } };
            double[] w = { 1, 2 };
            // a has three columns but two rows, so a·a has no matching inner dimension.
            Assert.Throws<Exception>(() => a.Multiply(a));
            Assert.Throws<Exception>(() => a.PMultiply(a));
            Assert.Throws<Exception>(() => Jagged(a).Multiply(Jagged(a)));
            Assert.Throws<Exception>(() => Jagged(a).PMultiply(Jagged(a)));
            // w has two entries against a's three columns.
            Assert.Throws<Exception>(() => a.Multiply(w));
            Assert.Throws<Exception>(() => a.PMultiply(w));
            Assert.Throws<Exception>(() => Jagged(a).Multiply(w));
            Assert.Throws<Exception>(() => Jagged(a).PMultiply(w));
            // A length-3 row vector needs a matrix with three rows, and a has two.
            Assert.Throws<Exception>(() => new double[3].Multiply(a));
            Assert.Throws<Exception>(() => new double[3].PMultiply(a));
            Assert.Throws<Exception>(() => new double[3].Multiply(Jagged(a)));
            Assert.Throws<Exception>(() => new double[3].PMultiply(Jagged(a)));
            Assert.Throws<Exception>(() => w.Dot(new double[3]));
        }

        [Fact]
        public void SumsDifferencesAndTranspose()
        {
            double[,] a = { { 1, 2, 3 }, { 4, 5, 6 } };
            double[,] b = { { 6, 5, 4 }, { 3, 2, 1 } };
            double[,] sum = { { 7, 7, 7 }, { 7, 7, 7 } };
            double[,] difference = { { -5, -3, -1 }, { 1, 3, 5 } };
            double[,] transpose = { { 1, 4 }, { 2, 5 }, { 3, 6 } };
            double[][] jaggedA = Jagged(a);

            AssertClose(sum, a.Add(b));
            AssertClose(Jagged(sum), jaggedA.Add(Jagged(b)));
            AssertClose(difference, a.Subtract(b));
            AssertClose(Jagged(difference), jaggedA.Subtract(Jagged(b)));
            AssertClose(transpose, a.Transpose());
            AssertClose(Jagged(transpose), jaggedA.Transpose());
            // Transposing a vector gives a column with one row per entry.
            AssertClose(new[] { new double[] { 1 }, new double[] { 2 } }, new double[] { 1, 2 }.Transpose());
            // Add, Subtract and Transpose are expected to leave both inputs unchanged.
            AssertClose(new double[,] { { 1, 2, 3 }, { 4, 5, 6 } }, a);
            AssertClose(Jagged(a), jaggedA);

            // A 2×3 and a 3×2 matrix cannot be combined entry by entry.
            Assert.Throws<Exception>(() => a.Add(transpose));
            Assert.Throws<Exception>(() => jaggedA.Add(Jagged(transpose)));
            Assert.Throws<Exception>(() => a.Subtract(transpose));
            Assert.Throws<Exception>(() => jaggedA.Subtract(Jagged(transpose)));
        }

        [Fact]
        public void Cholesky_FactorsASymmetricPositiveDefiniteMatrix()
        {
            double[,] matrix = { { 4, 2 }, { 2, 3 } };
            // L·Lᵀ = [[4, 2], [2, 1 + 2]] recovers the matrix; the expected factor is lower
            // triangular with a positive diagonal.
            double[,] factor = { { 2, 0 }, { 1, Math.Sqrt(2) } };
            double[][] jagged = Jagged(matrix);

            AssertClose(factor, matrix.Cholesky());
            AssertClose(Jagged(factor), jagged.Cholesky());
            // Factoring is expected to leave the input unchanged in both forms.
            AssertClose(new double[,] { { 4, 2 }, { 2, 3 } }, matrix);
            AssertClose(Jagged(matrix), jagged);
        }
    }
}
