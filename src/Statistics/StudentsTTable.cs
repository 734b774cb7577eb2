/*
 * Looks up critical values from fixed tables for four confidence levels; each value array is read
 * in parallel with _sampleSizes by position. GetValuesByInterval picks the array for the level.
 * GetCriticalValue rounds the requested size up and returns an exact entry when one exists. It
 * clamps above the largest key and otherwise interpolates linearly between the nearest keys below
 * and above.
 */
using System;
using System.Linq;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics.Statistics
{
    public static class StudentsTTable
    {
        /// <summary>
        /// Keys shared by every table: consecutive from 1 to 40, then sparse up to 3000. All four
        /// value arrays hold the same 46 entries in this order, so adding a key means adding a
        /// value to each array at the same position.
        /// </summary>
        private static readonly int[] _sampleSizes =
        {
            1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20,
            21, 22, 23, 24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35, 36, 37, 38, 39,
            40, 50, 60, 80, 100, 1000, 3000
        };

        private static readonly double[] _eightyPercentValues =
        {
            3.078, 1.886, 1.638, 1.533, 1.476, 1.440, 1.415, 1.397, 1.383, 1.372, 1.363,
            1.356, 1.350, 1.345, 1.341, 1.337, 1.333, 1.330, 1.328, 1.325, 1.323, 1.321,
            1.319, 1.318, 1.316, 1.315, 1.314, 1.313, 1.311, 1.310, 1.309, 1.309, 1.308,
            1.307, 1.306, 1.306, 1.305, 1.304, 1.304, 1.303, 1.299, 1.296, 1.292, 1.290,
            1.282, 1.282
        };

        private static readonly double[] _ninetyPercentValues =
        {
            6.314, 2.920, 2.353, 2.132, 2.015, 1.943, 1.895, 1.860, 1.833, 1.812, 1.796,
            1.782, 1.771, 1.761, 1.753, 1.746, 1.740, 1.734, 1.729, 1.725, 1.721, 1.717,
            1.714, 1.711, 1.708, 1.706, 1.703, 1.701, 1.699, 1.697, 1.696, 1.694, 1.692,
            1.691, 1.690, 1.688, 1.687, 1.686, 1.685, 1.684, 1.676, 1.671, 1.664, 1.660,
            1.646, 1.645
        };

        private static readonly double[] _ninetyFivePercentValues =
        {
            12.71, 4.303, 3.182, 2.776, 2.571, 2.447, 2.365, 2.306, 2.262, 2.228, 2.201,
            2.179, 2.160, 2.145, 2.131, 2.120, 2.110, 2.101, 2.093, 2.086, 2.080, 2.074,
            2.069, 2.064, 2.060, 2.056, 2.052, 2.048, 2.045, 2.042, 2.040, 2.037, 2.035,
            2.032, 2.030, 2.028, 2.026, 2.024, 2.023, 2.021, 2.009, 2.000, 1.990, 1.984,
            1.962, 1.960
        };

        private static readonly double[] _ninetyNinePercentValues =
        {
            63.66, 9.925, 5.841, 4.604, 4.032, 3.707, 3.499, 3.355, 3.250, 3.169, 3.106,
            3.055, 3.012, 2.977, 2.947, 2.921, 2.898, 2.878, 2.861, 2.845, 2.831, 2.819,
            2.807, 2.797, 2.787, 2.779, 2.771, 2.763, 2.756, 2.750, 2.744, 2.738, 2.733,
            2.728, 2.724, 2.719, 2.715, 2.712, 2.708, 2.704, 2.678, 2.660, 2.639, 2.626,
            2.581, 2.576
        };

        /// <summary>
        /// This will perform a linear interpolation if it cannot directly find the sample size.
        /// </summary>
        public static double GetCriticalValue(ConfidenceIntervalPercentage confidenceInterval, double sampleSize)
        {
            var values = GetValuesByInterval(confidenceInterval);
            // Fractional sizes round up and anything below 1 becomes 1, so 0.3 and 1 both read the
            // first entry.
            var roundedSampleSize = Math.Max(1, Convert.ToInt32(Math.Ceiling(sampleSize)));
            if (_sampleSizes.Contains(roundedSampleSize))
                return values[
                    _sampleSizes.IndexOf(x => x == roundedSampleSize)];

            // Beyond 3000 the last entry is returned unchanged.
            if (roundedSampleSize > _sampleSizes.Max())
                return values.Last();

            // Keys are consecutive up to 40, so only sizes from 41 to 2999 that are not keys reach
            // the interpolation, and both searches below always find a neighbour.
            int tempSampleSizeLow = _sampleSizes.Last();
            var tempPercentileLow = values.Last();
            // Scans downward for the largest key below the size.
            for (int i = _sampleSizes.Length - 1; i >= 0; i--)
            {
                if (_sampleSizes[i] < roundedSampleSize)
                {
                    tempSampleSizeLow = _sampleSizes[i];
                    tempPercentileLow = values[i];
                    break;
                }
            }

            var tempSampleSizeHigh = _sampleSizes.First();
            var tempPercentileHigh = values.First();
            // Scans upward for the smallest key above the size.
            for (int i = 0; i < _sampleSizes.Length; i++)
            {
                if (_sampleSizes[i] > roundedSampleSize)
                {
                    tempSampleSizeHigh = _sampleSizes[i];
                    tempPercentileHigh = values[i];
                    break;
                }
            }

            // This is the linear weight of the upper neighbour. At 95% a size of 44.2 rounds to
            // 45, the neighbours are 40 (2.021) and 50 (2.009), the weight is 5 / 10 = 0.5 and the
            // result is 2.015.
            var tempPercentHigh =
                (roundedSampleSize - (double)tempSampleSizeLow) / (tempSampleSizeHigh - tempSampleSizeLow);
            var tempPercentLow = 1.0 - tempPercentHigh;
            return tempPercentileLow * tempPercentLow + tempPercentileHigh * tempPercentHigh;
        }

        /// <summary>
        /// Uses the Students T-distribution
        /// </summary>
        private static double[] GetValuesByInterval(ConfidenceIntervalPercentage confidenceInterval)
        {
            // Each of the four levels maps to its array; any other enum value throws
            // ArgumentException.
            switch (confidenceInterval)
            {
                case ConfidenceIntervalPercentage.Eighty:
                    return _eightyPercentValues;
                case ConfidenceIntervalPercentage.Ninety:
                    return _ninetyPercentValues;
                case ConfidenceIntervalPercentage.NinetyFive:
                    return _ninetyFivePercentValues;
                case ConfidenceIntervalPercentage.NinetyNine:
                    return _ninetyNinePercentValues;
                default:
                    throw new ArgumentException($"The value {confidenceInterval} does not have a corresponding set of values.");
            }
        }
    }
}
