/*
 * Random permutation helpers that rely on the sampler's NextInt32(k) returning values in [0, k).
 * Both walk the list from the end, swapping each position with a uniformly chosen position at or
 * before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    public static class UniformDistributionExtensions
    {
        /// <summary>
        /// Using the Fisher-Yates Shuffle algorithm to generate a random permutation of the numbers
        /// in the range [0, count) with none repeating.
        /// Ex: in order range is [0,1,2,3,4,etc]  --> a random range may be [3, 4,1,2,0,5,etc]
        /// </summary>
        /// <param name="rand">IUniformSampler instance</param>
        /// <param name="count">The number of items to produce</param>
        public static IEnumerable<Int32> GenerateFisherYatesRandomSequence(
            this IUniformDistributionSampler rand,
            Int32 count)
        {
            // Builds 0..count−1 eagerly, so the returned sequence is a finished array. A count of
            // 0 yields an empty result, and a negative count makes Enumerable.Range throw
            // ArgumentOutOfRangeException.
            Int32[] list = Enumerable.Range(0, count).ToArray();

            // Position 0 needs no pass, since its only choice is itself; for count 3, i takes 2
            // and then 1, choosing j from 0..2 and then from 0..1.
            for (Int32 i = list.Length - 1; i > 0; i--)
            {
                // Pick item j
                //   where  0 <= j <= i
                Int32 j = rand.NextInt32(i + 1);

                // Swap items i and j
                if (i != j)
                {
                    (list[i], list[j]) = (list[j], list[i]);
                }
            }

            return list;
        }


        /// <summary>
        /// Shuffles source in place through its indexer, so it needs a writable list; lists of 0 or
        /// 1 items are left unchanged.
        /// </summary>
        public static void Shuffle<T>(this IUniformDistributionSampler rand, IList<T> source)
        {
            for (Int32 i = source.Count - 1; i > 0; i--)
            {
                // Pick item j, where 0 <= j <= i
                Int32 j = rand.NextInt32(i + 1);
                (source[i], source[j] ) = (source[j], source[i]);
            }
        }
    }
}
