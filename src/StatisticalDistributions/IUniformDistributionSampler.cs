using System;

namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    /// <summary>
    /// A seedable source of uniformly distributed numbers, each drawn in [0, max).
    /// </summary>
    public interface IUniformDistributionSampler
    {
        void Seed(int seed);

        byte NextByte();

        int NextInt32(int max = Int32.MaxValue);

        uint NextUInt32(uint max = UInt32.MaxValue);

        double NextDouble(double max = 1.0);

        double NextDoubleNonZero(double max = 1.0);
    }
}
