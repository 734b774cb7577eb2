/*
 * Tests binomial coefficients, the density and distance helpers, element-wise math functions and
 * the sparse matrix and vector types, including their limits: overflow, mismatched lengths, null
 * points and the removal of zeroed entries.
 */
using System;
using Xunit;

namespace BRASATEC.Analysis.Mathematics.Tests
{
    public class MathematicsTests
    {
        [Fact]
        public void BinomialCoefficient_ComputesExactValues()
        {
            // C(6, 2) = 6·5/2 = 15, and C(52, 5) = 2,598,960.
            Assert.Equal(15, BinomialCoefficient.Compute(6, 2));
            Assert.True(BinomialCoefficient.TryCompute(52, 5, out long hands));
            Assert.Equal(2598960, hands);
        }

        [Fact]
        public void BinomialCoefficient_SymmetryOverflowAndInvalidArguments()
        {
            Assert.Equal(1, BinomialCoefficient.Compute(0, 0));
            Assert.Equal(1, BinomialCoefficient.Compute(5, 5));
            // 7 choose 6 equals 7 choose 1.
            Assert.Equal(7, BinomialCoefficient.Compute(7, 6));
            // C(66, 33) still fits in a long.
            Assert.Equal(7219428434016265740L, BinomialCoefficient.Compute(66, 33));

            // C(67, 33) = 67/34 · C(66, 33), about 1.42e19, exceeds long.MaxValue; Compute is
            // expected to saturate there while TryCompute returns false with 0.
            Assert.Equal(long.MaxValue, BinomialCoefficient.Compute(67, 33));
            Assert.False(BinomialCoefficient.TryCompute(67, 33, out long overflow));
            Assert.Equal(0, overflow);

            // A negative n or k, or k above n, is out of range; TryCompute reports these as false
            // with 0 instead of throwing.
            Assert.Throws<ArgumentOutOfRangeException>(() => BinomialCoefficient.Compute(-1, 0));
            Assert.Throws<ArgumentOutOfRangeException>(() => BinomialCoefficient.Compute(3, 4));
            Assert.Throws<ArgumentOutOfRangeException>(() => BinomialCoefficient.Compute(3, -1));
            Assert.False(BinomialCoefficient.TryCompute(3, 4, out long invalid));
            Assert.Equal(0, invalid);
        }

        [Fact]
        public void ComputeDensity_CountsNonZeroEntries()
        {
            // Two of four entries are non-zero; the jagged case has two of six, and no entries at
            // all gives 0/0, NaN.
            Assert.Equal(0.5, new double[] { 0, 1, 2, 0 }.ComputeDensity());
            Assert.Equal(2.0 / 6, new[] { new double[] { 0, 1 }, new double[] { 2, 0 }, new double[] { 0, 0 } }.ComputeDensity());
            Assert.True(double.IsNaN(new double[0][].ComputeDensity()));
        }

        [Fact]
        public void Distances_ComputeTheirMetrics()
        {
            double[] a = { 1, 2 };
            double[] b = { 4, 6 };
            // The gaps (3, 4) give 5 and a Manhattan distance of 3 + 4 = 7; a single vector is
            // measured from the origin.
            Assert.Equal(5, a.EuclideanDistance(b));
            Assert.Equal(5, new double[] { 3, 4 }.EuclideanDistance());
            // The argument is the power: (1³ + 2³)^(1/3) = 9^(1/3); with power 1, (−3, 4) gives 3
            // + 4 = 7, so signs are dropped.
            Assert.Equal(Math.Pow(9, 1.0 / 3), a.EuclideanDistance(3), 12);
            Assert.Equal(7, new double[] { -3, 4 }.EuclideanDistance(1));
            Assert.Equal(Math.Pow(9, 1.0 / 3), new double[] { -1, -2 }.EuclideanDistance(3), 12);
            Assert.Equal(7, a.ManhattanDistance(b));
            Assert.Equal(25, a.EuclideanDistanceSquared(b));
            // The expected values match the mean of the coordinate gaps, (3 + 1)/2 = 2 and (3 +
            // 4)/2 = 3.5; with the extra argument 2 the result doubles to 7.
            Assert.Equal(2, new double[] { 2, 1 }.GowerDistance(new double[] { 5, 0 }, new[] { false, true }));
            Assert.Equal(3.5, a.GowerDistance(b));
            Assert.Equal(7, a.GowerDistance(b, null, 2));
        }

        [Fact]
        public void Distances_RejectMismatchedAndNullPoints()
        {
            double[] a = { 1, 2 };
            double[] c = { 1, 2, 3 };
            Assert.Throws<ArgumentException>(() => a.EuclideanDistance(c));
            Assert.Throws<ArgumentException>(() => a.ManhattanDistance(c));
            Assert.Throws<ArgumentException>(() => a.EuclideanDistanceSquared(c));
            Assert.Throws<ArgumentException>(() => a.GowerDistance(c));
            // A flag array shorter than the points is rejected like a length mismatch.
            Assert.Throws<ArgumentException>(() => a.GowerDistance(a, new[] { true }));
            // A null point on either side is expected to raise NullReferenceException exactly, not
            // ArgumentNullException.
            Assert.Throws<NullReferenceException>(() => a.EuclideanDistance((double[])null));
            Assert.Throws<NullReferenceException>(() => ((double[])null).ManhattanDistance(a));
        }

        [Fact]
        public void MathFunctions_MapElementWise()
        {
            Assert.Equal(120, 5.Factorial());
            Assert.Equal(1, 0.Factorial());
            Assert.Equal(-6, (-3).Factorial());
            Assert.Equal(new double[] { 3, 6 }, new double[] { 1, 2 }.Multiply(3));
            Assert.Equal(new[] { 1, Math.E }, new double[] { 0, 1 }.Exp());
            // The mean 2 is subtracted from each value.
            Assert.Equal(new double[] { -1, 0, 1 }, new double[] { 1, 2, 3 }.ZeroCenter());
        }

        [Fact]
        public void SparseFloatMatrix_RoundTripsAndClones()
        {
            // Only the two non-zero entries are stored, and reading an absent position gives 0.
            var matrix = new SparseFloatMatrix(new[] { new double[] { 0, 1.5 }, new double[] { 2, 0 } });
            Assert.Equal(2, matrix.Values.Count);
            Assert.Equal(1.5, matrix[0, 1]);
            Assert.Equal(0, matrix[1, 1]);

            // The clone has its own storage, so later writes to the original leave it unchanged.
            var clone = matrix.Clone();
            matrix[1, 1] = 3;
            Assert.Equal(new[] { new double[] { 0, 1.5 }, new double[] { 2, 3 } }, matrix.ToDense());
            Assert.Equal(new[] { new double[] { 0, 1.5 }, new double[] { 2, 0 } }, clone.ToDense());

            // Writing 0 removes the key, so the count stays 2: (0, 1) left while (1, 1) = 3
            // arrived.
            matrix[0, 1] = 0;
            Assert.False(matrix.Values.ContainsKey((0, 1)));
            Assert.Equal(2, matrix.Values.Count);
        }

        [Fact]
        public void SparseFloatVector_RoundTripsAndClones()
        {
            var vector = new SparseFloatVector(new double[] { 0, 1.5, 2 });
            Assert.Equal(2, vector.Values.Count);
            Assert.Equal(1.5, vector[1]);
            Assert.Equal(0, vector[0]);

            var clone = vector.Clone();
            vector[0] = 3;
            Assert.Equal(new double[] { 3, 1.5, 2 }, vector.ToDense());
            Assert.Equal(new double[] { 0, 1.5, 2 }, clone.ToDense());

            // Zeroing index 1 removes its key, yet ToDense still reports 0 there.
            vector[1] = 0;
            Assert.False(vector.Values.ContainsKey(1));
            Assert.Equal(new double[] { 3, 0, 2 }, vector.ToDense());
        }
    }
}
