/*
 * Tests the analysis and statistics helpers against hand-computed values: normalisation, rounding,
 * first choice and logit shares, descriptive statistics, and chi-square tail probabilities and
 * test statistics, including how each treats empty, single, zero-sum and invalid input.
 */
using System;
using System.Linq;
using BRASATEC.Analysis.Mathematics.Statistics;
using Xunit;

namespace BRASATEC.Analysis.Mathematics.Tests
{
    public class StatisticsTests
    {
        [Fact]
        public void AnalysisFunctions_NormalizeRoundAndChoose()
        {
            // Each value is divided by the sum 4; the enumerable overload must give the same
            // result for the sequence 1, 3.
            Assert.Equal(new[] { 0.25, 0.75 }, new double[] { 1, 3 }.Normalize());
            Assert.Equal(new[] { 0.25, 0.75 }, Enumerable.Range(1, 2).Select(i => 2.0 * i - 1).Normalize());
            // Halves round away from zero, giving 3 and −3 rather than the even-rounding 2 and −2.
            Assert.Equal(new[] { 3, -3, 3 }, new[] { 2.5, -2.5, 3.4 }.Round());
            // The first of the tied maxima wins: index 1, not 2.
            Assert.Equal(1, new double[] { 1, 5, 5, 2 }.FirstChoice());

            double[,] design = { { 1, 0 }, { 0, 1 } };
            double[] utilities = { 0, Math.Log(3) };
            // With an identity design the utilities pass through unchanged; their exponentials 1
            // and 3 normalise to 0.25 and 0.75.
            double[] yHat = design.ComputeYHat(utilities);
            double[] jaggedYHat = new[] { new double[] { 1, 0 }, new double[] { 0, 1 } }.ComputeYHat(utilities);
            Assert.Equal(0.25, yHat[0], 12);
            Assert.Equal(0.75, yHat[1], 12);
            Assert.Equal(0.25, jaggedYHat[0], 12);
            Assert.Equal(0.75, jaggedYHat[1], 12);
        }

        [Fact]
        public void Normalize_ReturnsACopyOfZeroSumsAndScalesSingleValues()
        {
            double[] zeroSum = { 1, -1 };
            // A zero sum cannot be divided by, so the values come back unchanged but in a new
            // array.
            Assert.Equal(zeroSum, zeroSum.Normalize());
            Assert.NotSame(zeroSum, zeroSum.Normalize());
            Assert.Equal(new double[] { 0 }, new double[] { 0 }.Normalize());
            Assert.Equal(new double[] { 1 }, new double[] { 5 }.Normalize());
            // A single option takes the whole share 1 here, as its one exponential normalises to
            // itself.
            Assert.Equal(new double[] { 1 }, new double[,] { { 1 } }.ComputeYHat(new[] { Math.Log(3) }));
            Assert.Equal(new double[] { 1 }, new[] { new double[] { 1 } }.ComputeYHat(new[] { Math.Log(3) }));
        }

        [Fact]
        public void DescriptiveStatistics_MatchHandComputedValues()
        {
            double[] values = { 2, 4, 4, 4, 5, 5, 7, 9 };
            // Even counts average the middle pair 2 and 3, odd counts take the middle 2, the
            // selector version uses the string lengths 3, 1, 2, 4, and an empty input gives 0.
            Assert.Equal(2.5, new double[] { 3, 1, 2, 4 }.Median());
            Assert.Equal(2, new double[] { 3, 1, 2 }.Median());
            Assert.Equal(2.5, new[] { "ccc", "a", "bb", "dddd" }.Median(s => s.Length));
            Assert.Equal(0, new double[0].Median());
            Assert.Equal(1, new double[] { 1, 2, 3 }.Correlation(new double[] { 2, 4, 6 }), 12);
            // The expected −1 matches pairing only the first three values, (1, 3), (2, 2), (3, 1);
            // the extra 9 has no partner.
            Assert.Equal(-1, new double[] { 1, 2, 3 }.Correlation(new double[] { 3, 2, 1, 9 }), 12);
            // Mean 5 and squared deviations summing to 32 give 32/8 = 4 and a deviation of 2, so
            // StandardDeviation divides by n, while StandardError uses 32/7 before dividing by √8.
            Assert.Equal(2, values.StandardDeviation());
            Assert.Equal(2, new[] { 2, 4, 4, 4, 5, 5, 7, 9 }.StandardDeviation());
            Assert.Equal(Math.Sqrt(32.0 / 7) / Math.Sqrt(8), values.StandardError(), 12);
            // For {1, 3} the sample variance is 2, the deviation √2 and the error √2/√2 = 1.
            Assert.Equal(1, new double[] { 1, 3 }.StandardError(), 12);
            // The expected values match 30 − 10²/4 = 5 over 3 under the root, with the error
            // dividing by √4.
            var (stdDev, stdErr) = StatisticalFunctions.WeightedStdDev(4, 10, 30, 4, 1);
            Assert.Equal(Math.Sqrt(5.0 / 3), stdDev, 12);
            Assert.Equal(Math.Sqrt(5.0 / 3) / 2, stdErr, 12);
            // The absolute errors 1, 0 and 2 average to 1.
            Assert.Equal(1, new double[] { 1, 2, 3 }.MeanAbsoluteError(new double[] { 2, 2, 5 }));
            // Matches (Σw)²/Σw² = 4²/6 for the weights 2, 1, 1.
            Assert.Equal(16.0 / 6, new double[] { 2, 1, 1 }.EffectiveSampleSize(), 12);
        }

        [Fact]
        public void DescriptiveStatistics_HandleInvalidResultsAndBadInput()
        {
            // A single value or an infinity yields double.Epsilon rather than 0 or NaN.
            Assert.Equal(double.Epsilon, new double[] { 7 }.StandardError());
            Assert.Equal(double.Epsilon, new[] { double.PositiveInfinity }.StandardError());
            // Here 20 − 10²/4 is negative and both results come back 0; in the next case a first
            // argument of 0 keeps the deviation but gives an error of 0.
            Assert.Equal((0.0, 0.0), StatisticalFunctions.WeightedStdDev(4, 10, 20, 4, 1));
            Assert.Equal((Math.Sqrt(5.0 / 3), 0.0), StatisticalFunctions.WeightedStdDev(0, 10, 30, 4, 1));
            // The weights sum to 0, so the squared sum on top is 0 too.
            Assert.Equal(0, new double[] { 1, -1 }.EffectiveSampleSize());
            Assert.Throws<ArgumentException>(() => new double[] { 1 }.MeanAbsoluteError(new double[] { 1, 2 }));
            Assert.Throws<InvalidOperationException>(() => new double[0].StandardDeviation());
        }

        [Fact]
        public void ChiSquareTests_GiveTheirStatisticsAndProbabilities()
        {
            // For 2 degrees of freedom the upper tail is e^(−x/2), so x = 2 gives e^(−1).
            Assert.Equal(Math.Exp(-1), StatisticalFunctions.ChiSquaredC(2, 2), 12);
            // Matches the Pearson statistic against an even split of 20: (10² + 10²)/20 = 10.
            Assert.Equal(10, StatisticalFunctions.RelationshipChiSquare(new double[] { 1, 1 }, new double[] { 30, 10 }), 12);

            // ln(frequency) = 2 + value exactly, so the fitted curve leaves nothing to test.
            double[] frequencies = { Math.Exp(2), Math.Exp(3) };
            Assert.Equal(0, StatisticalFunctions.NonlinearityChiSquare(new double[] { 0, 1 }, new double[] { 1, 1 }, frequencies), 9);
        }

        [Fact]
        public void ChiSquareTests_CoverEachRegionAndFlag()
        {
            // The upper tail for 4 degrees of freedom is e^(-x/2)(1 + x/2); small x takes the series.
            Assert.Equal(Math.Exp(-0.25) * 1.25, StatisticalFunctions.ChiSquaredC(0.5, 4), 12);
            // The tail near e^(−30) is tiny, so it is compared as a ratio to e^(−30)·(1 + 30)
            // rather than absolutely.
            Assert.Equal(1, StatisticalFunctions.ChiSquaredC(60, 4) / (Math.Exp(-30) * 31), 12);
            // 3.8415 is the 5% critical point of chi-square with one degree of freedom.
            Assert.Equal(0.05, StatisticalFunctions.ChiSquaredC(3.841458820694124, 1), 9);
            // x = 0 gives the whole tail 1, a negative x gives 0, and 0.5 degrees of freedom are
            // expected to give 0.
            Assert.Equal(1, StatisticalFunctions.ChiSquaredC(0, 3));
            Assert.Equal(0, StatisticalFunctions.ChiSquaredC(-1, 3));
            Assert.Equal(0, StatisticalFunctions.ChiSquaredC(2, 0.5));

            // Against an even split of 2, (1² + 1²)/2 = 1; this case raises the low-relationship
            // flag, while 30 and 10 do not.
            Assert.Equal(1, StatisticalFunctions.RelationshipChiSquare(new double[] { 1, 1 }, new double[] { 3, 1 }, out bool lowRelationship), 12);
            Assert.True(lowRelationship);
            StatisticalFunctions.RelationshipChiSquare(new double[] { 1, 1 }, new double[] { 30, 10 }, out bool enough);
            Assert.False(enough);

            // Occurrences 2 and 4 rescale the frequencies to the average occurrence 3, in place.
            double[] rescaled = { Math.Exp(2) * 2 / 3, Math.Exp(3) * 4 / 3 };
            Assert.Equal(0, StatisticalFunctions.NonlinearityChiSquare(new double[] { 0, 1 }, new double[] { 2, 4 }, rescaled, out bool lowRescaled), 9);
            // e²·2/3 times 3/2 gives e² back, so each frequency was scaled by the average
            // occurrence over its own.
            Assert.Equal(Math.Exp(2), rescaled[0], 12);
            Assert.False(lowRescaled);

            // A zero frequency raises every frequency by one before the logarithms.
            double[] withZero = { 0, Math.E - 1 };
            Assert.Equal(0, StatisticalFunctions.NonlinearityChiSquare(new double[] { 0, 1 }, new double[] { 1, 1 }, withZero, out bool lowZero), 9);
            // After adding one the logarithms are 0 and 1, a straight line in the values 0 and 1,
            // so the statistic is 0 and the array now holds 1 and e.
            Assert.Equal(new[] { 1, Math.E }, withZero);
            Assert.True(lowZero);
        }
    }
}
