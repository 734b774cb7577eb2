/*
 * Returns fixed normal-table critical values for the four supported confidence levels; they match
 * the last column of StudentsTTable to the digits shown, and any other level throws
 * NotImplementedException.
 */
using System;

namespace BRASATEC.Analysis.Mathematics.Statistics
{
    public static class ZTable
    {
        /// <summary>
        /// Hard-coded from the Z or normal distribution table.
        /// </summary>
        public static double GetCriticalValue(ConfidenceIntervalPercentage confidenceIntervalPercentage)
        {
            switch (confidenceIntervalPercentage)
            {
                case ConfidenceIntervalPercentage.Eighty:
                    return 1.28;
                case ConfidenceIntervalPercentage.Ninety:
                    return 1.6450;
                case ConfidenceIntervalPercentage.NinetyFive:
                    return 1.96;
                case ConfidenceIntervalPercentage.NinetyNine:
                    return 2.576;
                default:
                    throw new NotImplementedException();
            }
        }
    }
}
