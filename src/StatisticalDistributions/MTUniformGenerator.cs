/*
 * Implements the Mersenne Twister generator with 624 words of state. The whole state is
 * regenerated in one pass every 624 draws, and each draw returns one word after a fixed tempering
 * transform. All other methods go through NextUInt32, and drawing before Seed seeds with 5489
 * automatically.
 */
using System;

namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    public class MTUniformGenerator : IUniformDistributionSampler
    {
        private readonly uint[] _mt = new uint[N]; /* the array for the state vector  */
        /// <summary>
        /// _mti is the index of the next word to hand out; N + 1 marks an unseeded generator, and N
        /// marks a used-up state that must be regenerated.
        /// </summary>
        private uint _mti = N + 1; /* mti==N+1 means mt[N] is not initialized */

        public void Seed(int seed)
        {
            /* setting initial seeds to mt[N] using         */
            /* the generator Line 25 of Table 1 in          */
            /* [KNUTH 1981, The Art of Computer Programming */
            /*    Vol. 2 (2nd Ed.), pp102]                  */
            _mt[0] = (uint)(seed & 0xffffffff);
            // Derives each word from the previous one; the arithmetic runs in 64 bits and the mask
            // keeps the low 32, matching a wrapping 32-bit multiply.
            for (_mti = 1; _mti < N; _mti++)
                _mt[_mti] = Convert.ToUInt32((1812433253 * (_mt[_mti - 1] ^ (_mt[_mti - 1] >> 30)) + _mti) &
                                             0xffffffff);
        }

        public byte NextByte()
        {
            return (byte)NextInt32(256);
        }

        public int NextInt32(int max = Int32.MaxValue)
        {
            // max is passed on as the modulus, giving [0, max), the default Int32.MaxValue too.
            return (int)NextUInt32((uint)max);
        }

        /// <summary>
        /// Generates a random number on [0, max) interval (MT)
        /// </summary>
        public uint NextUInt32(uint max = UInt32.MaxValue)
        {
            uint y;
            // Regenerates all 624 words at once. The second loop wraps indices that would pass the
            // end by using kk + M − N, and the last word pairs with word 0.
            if (_mti >= N) /* generate N words at one time */
            {
                uint kk;
                if (_mti == N + 1)
                    Seed(5489);

                for (kk = 0; kk < N - M; kk++)
                {
                    y = (_mt[kk] & UPPER_MASK) | (_mt[kk + 1] & LOWER_MASK);
                    // _mag01 applies MATRIX_A only when the low bit of y is 1.
                    _mt[kk] = _mt[kk + M] ^ (y >> 1) ^ _mag01[y & 0x1];
                }

                for (; kk < N - 1; kk++)
                {
                    y = (_mt[kk] & UPPER_MASK) | (_mt[kk + 1] & LOWER_MASK);
                    _mt[kk] = _mt[kk + M - N] ^ (y >> 1) ^ _mag01[y & 0x1];
                }

                y = (_mt[N - 1] & UPPER_MASK) | (_mt[0] & LOWER_MASK);
                _mt[N - 1] = _mt[M - 1] ^ (y >> 1) ^ _mag01[y & 0x1];
                _mti = 0;
            }

            y = _mt[_mti++];

            /* Tempering */
            y ^= (y >> 11);
            y ^= (y << 7) & 0x9d2c5680;
            y ^= (y << 15) & 0xefc60000;
            y ^= (y >> 18);

            return (y % max);
        }

        public double NextDouble(double max = 1.0)
        {
            // Dividing by 2³² − 1 maps the full word onto [0, 1] inclusive, and the result is then
            // scaled by max.
            return ((NextUInt32() / 4294967295D) * max);
        }

        public double NextDoubleNonZero(double max = 1.0)
        {
            if (max == 0)
                throw new ArgumentException("The max value cannot be zero.");

            double r;
            do
            {
                // Redraws until the value is nonzero; a zero max is rejected first because the
                // loop could never end.
                r = NextDouble(1.0) * max;
            } while (r == 0);

            return r;
        }

        /* Period parameters */
        private const uint N = 624;
        private const uint M = 397;
        private const uint MATRIX_A = 0x9908b0dfU; /* constant vector a */
        private const uint UPPER_MASK = 0x80000000U; /* most significant w-r bits */
        private const uint LOWER_MASK = 0x7fffffffU; /* least significant r bits */
        private readonly uint[] _mag01 = new uint[] { 0x0U, MATRIX_A };
    }
}
