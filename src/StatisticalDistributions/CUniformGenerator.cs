/*
 * Linear congruential generator that keeps a single int state, advances it on every draw and
 * derives bytes, integers and doubles from 15 of its bits, with everything going through
 * NextInt32.
 */
using System;

namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    public class CUniformGenerator : IUniformDistributionSampler
    {
        /// <summary>
        /// The default seed comes from the clock, limited to 0..32766, so two instances created in
        /// the same tick produce the same sequence.
        /// </summary>
        private int _curseed = Convert.ToInt32(DateTime.Now.Ticks % 32767);

        public CUniformGenerator()
        {
        }

        public CUniformGenerator(int seed)
        {
            _curseed = seed;
        }

        public void Seed(int seed)
        {
            _curseed = seed;
        }

        public byte NextByte()
        {
            return (byte)NextInt32(256);
        }

        public int NextInt32(int max = Int32.MaxValue)
        {
            max = Math.Min(max, 32768);
            // The multiply-add wraps on int overflow in the default unchecked context, which gives
            // the modulo-2³² recurrence.
            _curseed = _curseed * 214013 + 2531011;
            // Bits 16 to 30 of the state give 0..32767 before reduction by max. Because max was
            // first capped at 32768, a larger max, the default Int32.MaxValue among them, gives
            // the whole 0..32767.
            return ((_curseed >> 16) & 32767) % max;
        }

        public uint NextUInt32(uint max = UInt32.MaxValue)
        {
            return Convert.ToUInt32(NextInt32(Int32.MaxValue)) % max;
        }

        public double NextDouble(double max = 1.0)
        {
            // NextInt32(32767) yields 0..32766, so dividing by 32768 keeps the result in [0, max);
            // 16384 maps to 0.5 × max.
            return (NextInt32(32767) / 32768.0d) * max;
        }

        public double NextDoubleNonZero(double max = 1.0)
        {
            if (max == 0)
                throw new ArgumentException("The max value cannot be zero.");

            var r = NextDouble(1.0) * max;
            while (r == 0) r = NextDouble(1.0) * max;
            return r;
        }
    }
}
