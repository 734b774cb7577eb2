/*
 * Adapts System.Random to the sampler interface; every method draws from the one Random instance,
 * and Seed replaces that instance so the sequence restarts deterministically.
 */
using System;

namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    public class DotNetUniformGenerator : IUniformDistributionSampler
    {
        private Random _rand = new Random();

        public DotNetUniformGenerator()
        {
        }

        public DotNetUniformGenerator(int seed)
        {
            _rand = new Random(seed);
        }

        public void Seed(int seed)
        {
            _rand = new Random(seed);
        }

        public byte NextByte()
        {
            return (byte)_rand.Next(256);
        }

        public int NextInt32(int max = Int32.MaxValue)
        {
            return _rand.Next(max);
        }

        public uint NextUInt32(uint max = UInt32.MaxValue)
        {
            // Fills four random bytes to make a full 32-bit value and reduces it modulo max, so
            // max 10 yields 0..9.
            var bytes = new byte[4];
            _rand.NextBytes(bytes);
            return BitConverter.ToUInt32(bytes, 0) % max;
        }

        public double NextDouble(double max = 1.0)
        {
            // Random.NextDouble is in [0, 1), so the result is in [0, max).
            return _rand.NextDouble() * max;
        }

        public double NextDoubleNonZero(double max = 1.0)
        {
            if (max == 0)
                throw new ArgumentException("The max value cannot be zero.");

            // Redraws until the value is nonzero; a zero max is rejected above because this loop
            // would never end.
            var r = _rand.NextDouble() * max;
            while (r == 0) r = _rand.NextDouble() * max;
            return r;
        }
    }
}
