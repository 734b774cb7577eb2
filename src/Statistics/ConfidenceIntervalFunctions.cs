using BRASATEC.Analysis.Mathematics;
using BRASATEC.Extensions.Core;
using System;

namespace BRASATEC.Analysis.Mathematics.Statistics
{
    /// <summary>
    /// Provides static helper methods for constructing confidence intervals from sample statistics using a selected critical-value table.
    /// </summary>
    public static class ConfidenceIntervalFunctions
    {
        /// <summary>
        /// Computes confidence interval bounds from the given average, sample standard deviation, effective sample size, confidence level, and critical-value table; bounds are clamped to the provided numeric limits.
        /// </summary>
        /// <param name="average">Sample average (scalar).</param>
        /// <param name="standardDeviation">Sample standard deviation (non-negative scalar).</param>
        /// <param name="effectiveSampleSize">Effective sample size used to derive the standard error and, for the t-distribution, the critical value.</param>
        /// <param name="confidenceIntervalPercentage">Confidence level to compute (enum value) used to select the critical value.</param>
        /// <param name="criticalValueTable">Critical-value table selector that determines whether the t-distribution or z-table provides the critical multiplier.</param>
        /// <param name="minValue">Lower bound for the resulting interval values; defaults to <see cref="double.MinValue"/>.</param>
        /// <param name="maxValue">Upper bound for the resulting interval values; defaults to <see cref="double.MaxValue"/>.</param>
        /// <returns>A <see cref="ConfidenceInterval"/> containing the lower and upper bounds; bounds are clamped to the supplied minimum and maximum values, so no out-of-range values can result.</returns>
        /// <exception cref="NotImplementedException">Thrown when an unknown <paramref name="criticalValueTable"/> value is supplied.</exception>
        public static ConfidenceInterval FromStandardDeviation(
            double average,
            double standardDeviation,
            double effectiveSampleSize,
            ConfidenceIntervalPercentage confidenceIntervalPercentage,
            CriticalValueTable criticalValueTable,
            double minValue = double.MinValue,
            double maxValue = double.MaxValue)
        {
            // This is the standard error, s/√n. Example: s=10 with n=25 gives 2. A zero or
            // negative size gives infinity or NaN.
            double standardError = standardDeviation / Math.Sqrt(effectiveSampleSize);

            return FromStandardError(average, standardError, effectiveSampleSize, confidenceIntervalPercentage, criticalValueTable, minValue, maxValue);
        }

        /// <summary>
        /// Computes a confidence interval from the sample average and its standard error, using critical values from the specified confidence level and table; bounds are clamped to the provided min/max values.
        /// </summary>
        /// <param name="average">The sample average (point estimate) used to center the interval.</param>
        /// <param name="standardError">The standard error of the sample average (non-negative).</param>
        /// <param name="effectiveSampleSize">The effective sample size used to look up the critical value from the t-distribution table.</param>
        /// <param name="confidenceIntervalPercentage">The desired confidence level (e.g., 90%, 95%, 99%) that determines the critical value.</param>
        /// <param name="criticalValueTable">Either Standard Normal (Z) or Student’s t distribution used to obtain the critical value for the confidence level.</param>
        /// <param name="minValue">Minimum value permitted for the bounds; bounds are clamped to this minimum.</param>
        /// <param name="maxValue">Maximum value permitted for the bounds; bounds are clamped to this maximum.</param>
        /// <returns>A <see cref="ConfidenceInterval"/> with LowerBound and UpperBound constrained to the interval [<paramref name="minValue"/>, <paramref name="maxValue"/>].</returns>
        /// <exception cref="NotImplementedException">Thrown when an unknown <paramref name="criticalValueTable"/> value is supplied.</exception>
        public static ConfidenceInterval FromStandardError(
            double average,
            double standardError,
            double effectiveSampleSize,
            ConfidenceIntervalPercentage confidenceIntervalPercentage,
            CriticalValueTable criticalValueTable,
            double minValue = double.MinValue,
            double maxValue = double.MaxValue)
        {
            double criticalValue;
            switch (criticalValueTable)
            {
                case CriticalValueTable.StudentsT:
                    // Only the t table takes the sample size, presumably for degrees of freedom,
                    // so it is ignored for Z.
                    criticalValue = StudentsTTable.GetCriticalValue(confidenceIntervalPercentage, effectiveSampleSize);
                    break;
                case CriticalValueTable.Z:
                    criticalValue = ZTable.GetCriticalValue(confidenceIntervalPercentage);
                    break;
                default:
                    throw new NotImplementedException();
            }

            // Example: SE 2 with critical value 1.96 gives a margin of 3.92 around the average.
            double margin = standardError * criticalValue;

            double lowerEnd = average - margin;
            double upperEnd = average + margin;

            // Each bound is clamped separately, so a bound can collapse to minValue or maxValue. A
            // negative standard error swaps the ends.
            return new ConfidenceInterval(lowerEnd.Bound(minValue, maxValue), upperEnd.Bound(minValue, maxValue));
        }
    }
}
