/*
 * Tests the three uniform generators against fixed reference outputs, their ranges and their
 * repeatability after reseeding, then the Fisher–Yates permutation and shuffle helpers and the
 * Box–Muller normal sampler. Normal draws are checked statistically over 20000 samples, so
 * tolerances are loose and each check depends on its fixed seed.
 */
using System;
using System.Linq;
using BRASATEC.Analysis.Mathematics.StatisticalDistributions;
using BRASATEC.Analysis.Mathematics.Statistics;
using Xunit;

namespace BRASATEC.Analysis.Mathematics.Tests
{
    public class StatisticalDistributionsTests
    {
        /// <summary>
        /// Returns new, unseeded instances on each call, so one test's draws cannot carry into
        /// another.
        /// </summary>
        private static IUniformDistributionSampler[] Generators() =>
            new IUniformDistributionSampler[] { new CUniformGenerator(), new DotNetUniformGenerator(), new MTUniformGenerator() };

        [Fact]
        public void UniformGenerators_GiveTheirReferenceSequences()
        {
            IUniformDistributionSampler mt = new MTUniformGenerator();
            // Reference values pin each generator's exact sequence for its seed; the .NET-backed
            // generator must match System.Random given the same seed and bound.
            mt.Seed(5489);
            Assert.Equal(3499211612u, mt.NextUInt32());
            Assert.Equal(581869302u, mt.NextUInt32());

            IUniformDistributionSampler c = new CUniformGenerator();
            c.Seed(1);
            Assert.Equal(41, c.NextInt32());
            Assert.Equal(18467, c.NextInt32());

            IUniformDistributionSampler dotNet = new DotNetUniformGenerator();
            dotNet.Seed(42);
            Assert.Equal(new Random(42).Next(100), dotNet.NextInt32(100));
        }

        [Fact]
        public void UniformGenerators_StayInRangeAndRepeatWhenReseeded()
        {
            foreach (var rand in Generators())
            {
                // The local function draws from rand in a fixed order, so reseeding and calling it
                // again must reproduce every array exactly; indexes 3 and 6 are not range-checked
                // beyond their types.
                double[] Draw() => new double[]
                {
                    rand.NextInt32(), rand.NextInt32(10), rand.NextUInt32(10), rand.NextUInt32(),
                    rand.NextDouble(2.0), rand.NextDoubleNonZero(2.0), rand.NextByte(),
                    rand.NextInt32(32768), rand.NextInt32(40000)
                };

                rand.Seed(42);
                var first = Enumerable.Range(0, 2000).Select(i => Draw()).ToArray();
                foreach (var draw in first)
                {
                    Assert.True(draw[0] >= 0, $"{rand.GetType().Name}.NextInt32() gave {draw[0]}");
                    Assert.InRange(draw[1], 0, 9);
                    Assert.InRange(draw[2], 0, 9);
                    Assert.True(draw[4] >= 0 && draw[4] < 2.0);
                    // NextDoubleNonZero moves the excluded end: it may return max but not 0.
                    Assert.True(draw[5] > 0 && draw[5] <= 2.0);
                    Assert.InRange(draw[7], 0, 32767);
                    Assert.InRange(draw[8], 0, 39999);
                }
                // A maximum above 20000 in 2000 draws from [0, 40000) shows the draws are not
                // confined to the low part of the range.
                Assert.True(first.Max(draw => draw[8]) > 20000, $"{rand.GetType().Name}.NextInt32(40000) stayed low");

                rand.Seed(42);
                foreach (var draw in first)
                {
                    Assert.Equal(draw, Draw());
                }

                // A zero max leaves no non-zero value to return, so each generator is expected to
                // throw ArgumentException.
                Assert.Throws<ArgumentException>(() => rand.NextDoubleNonZero(0));
            }
        }

        [Fact]
        public void Permutations_HoldEveryItemOnce()
        {
            var rand = new MTUniformGenerator();
            rand.Seed(7);
            // Sorting the permutation must give 0..19 once each, while for seed 7 the order
            // differs from the identity.
            int[] sequence = rand.GenerateFisherYatesRandomSequence(20).ToArray();
            Assert.Equal(Enumerable.Range(0, 20), sequence.OrderBy(i => i));
            Assert.NotEqual(Enumerable.Range(0, 20), sequence);

            // Both sides are sorted with the same string order before comparing, so "10" sorting
            // before "2" does not matter; Shuffle is checked to rearrange the list in place.
            var list = Enumerable.Range(0, 20).Select(i => i.ToString()).ToList();
            rand.Shuffle(list);
            Assert.Equal(Enumerable.Range(0, 20).Select(i => i.ToString()).OrderBy(s => s), list.OrderBy(s => s));
            Assert.NotEqual(Enumerable.Range(0, 20).Select(i => i.ToString()), list);
            // A length of 0 yields an empty sequence.
            Assert.Empty(rand.GenerateFisherYatesRandomSequence(0));
        }

        [Fact]
        public void BoxMuller_DrawsStandardAndScaledNormals()
        {
            var rand = new MTUniformGenerator();
            rand.Seed(11);
            INormalDistributionSampler sampler = new BoxMullerNormalSampler(rand);
            // Precision 1 rounds both sides to one decimal place, a loose check suited to random
            // draws; the 4 in DrawNormal(10, 4) is a variance, hence the expected deviation of 2.
            double[] standard = Enumerable.Range(0, 20000).Select(i => sampler.DrawNormal()).ToArray();
            double[] scaled = Enumerable.Range(0, 20000).Select(i => sampler.DrawNormal(10, 4)).ToArray();
            Assert.Equal(0, standard.Average(), 1);
            Assert.Equal(1, standard.StandardDeviation(), 1);
            Assert.Equal(10, scaled.Average(), 1);
            Assert.Equal(2, scaled.StandardDeviation(), 1);
        }

        [Fact]
        public void BoxMuller_VectorDrawsReproduceTheCovarianceOfACholeskyFactor()
        {
            double[,] covariance = { { 4, 2 }, { 2, 3 } };
            // The test passes the Cholesky factor, not the covariance, and expects the draws'
            // covariance to equal the factor times its transpose, [[4, 2], [2, 3]].
            double[,] factor = covariance.Cholesky();
            double[][] jaggedFactor = { new[] { factor[0, 0], factor[0, 1] }, new[] { factor[1, 0], factor[1, 1] } };
            double[] means = { 1, -1 };
            var rand = new CUniformGenerator();
            rand.Seed(3);
            INormalDistributionSampler sampler = new BoxMullerNormalSampler(rand);

            // The v passed by ref is each lambda's own parameter, so the caller's array only sees
            // values the sampler writes into it, not a replaced array.
            var draws = new Action<double[]>[]
            {
                v => sampler.DrawNormalVector(factor, ref v),
                v => sampler.DrawNormalVector(jaggedFactor, ref v),
                v => sampler.DrawNormalVector(means, factor, ref v),
                v => sampler.DrawNormalVector(means, jaggedFactor, ref v),
            };
            for (int form = 0; form < draws.Length; form++)
            {
                var samples = Enumerable.Range(0, 20000).Select(i => { var v = new double[2]; draws[form](v); return v; }).ToArray();
                // The first two forms take no means and are expected to centre on zero; the others
                // on (1, −1).
                double[] expectedMeans = form < 2 ? new double[] { 0, 0 } : means;
                double[] average = { samples.Average(v => v[0]), samples.Average(v => v[1]) };
                for (int i = 0; i < 2; i++)
                {
                    Assert.Equal(expectedMeans[i], average[i], 0.1);
                    for (int j = 0; j < 2; j++)
                    {
                        double sampleCovariance = samples.Average(v => (v[i] - average[i]) * (v[j] - average[j]));
                        // Tolerances are absolute: 0.1 for the means and 0.2 for each covariance
                        // entry.
                        Assert.Equal(covariance[i, j], sampleCovariance, 0.2);
                    }
                }
            }
        }
    }
}
