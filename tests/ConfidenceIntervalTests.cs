/*
 * Tests the confidence-level helpers: mapping fractions to levels and levels to labels, critical
 * values from the Z and Student's t tables, and intervals built from a mean and a spread. Each
 * case uses fixed inputs whose expected bounds can be checked by hand.
 */
using System;
using BRASATEC.Analysis.Mathematics.Statistics;
using Xunit;

namespace BRASATEC.Analysis.Mathematics.Tests
{
    public class ConfidenceIntervalTests
    {
        [Fact]
        public void ConfidenceLevels_MapToPercentagesAndLabels()
        {
            Assert.Equal(ConfidenceIntervalPercentage.Eighty, 0.8.ToConfidenceIntervalPercentage());
            Assert.Equal(ConfidenceIntervalPercentage.NinetyFive, 0.95.ToConfidenceIntervalPercentage());
            Assert.Equal("Lower 95% CI", ConfidenceIntervalPercentage.NinetyFive.GetLowerCILabel());
            Assert.Equal("Upper 99% CI", ConfidenceIntervalPercentage.NinetyNine.GetUpperCILabel());
        }

        [Fact]
        public void ConfidenceLevels_RejectUnsupportedValues()
        {
            // Casting 7 gives a level outside the four declared members; the Z table is expected
            // to throw NotImplementedException where the other lookups throw ArgumentException.
            var unsupported = (ConfidenceIntervalPercentage)7;
            // 95.0 is a percentage rather than a fraction such as 0.95 and is expected to be
            // rejected.
            Assert.Throws<ArgumentException>(() => 95.0.ToConfidenceIntervalPercentage());
            Assert.Throws<ArgumentException>(() => unsupported.GetLowerCILabel());
            Assert.Throws<ArgumentException>(() => unsupported.GetUpperCILabel());
            Assert.Throws<ArgumentException>(() => StudentsTTable.GetCriticalValue(unsupported, 10));
            Assert.Throws<NotImplementedException>(() => ZTable.GetCriticalValue(unsupported));
        }

        [Fact]
        public void CriticalValues_ComeFromTheTables()
        {
            Assert.Equal(1.96, ZTable.GetCriticalValue(ConfidenceIntervalPercentage.NinetyFive));
            Assert.Equal(1.28, ZTable.GetCriticalValue(ConfidenceIntervalPercentage.Eighty));
            Assert.Equal(2.228, StudentsTTable.GetCriticalValue(ConfidenceIntervalPercentage.NinetyFive, 10));
        }

        [Fact]
        public void StudentsTTable_RoundsInterpolatesAndClamps()
        {
            // 9.2 rounds up to the key 10; 44.2 lies halfway between the keys 40 and 50.
            Assert.Equal(1.812, StudentsTTable.GetCriticalValue(ConfidenceIntervalPercentage.Ninety, 9.2));
            Assert.Equal(1.696, StudentsTTable.GetCriticalValue(ConfidenceIntervalPercentage.Ninety, 31));
            Assert.Equal(2.015, StudentsTTable.GetCriticalValue(ConfidenceIntervalPercentage.NinetyFive, 44.2), 12);
            // 0.3 lies below the smallest degrees-of-freedom key and 5000 above the largest; both
            // are expected to take a value from an end of the table rather than fail.
            Assert.Equal(12.71, StudentsTTable.GetCriticalValue(ConfidenceIntervalPercentage.NinetyFive, 0.3));
            Assert.Equal(2.576, StudentsTTable.GetCriticalValue(ConfidenceIntervalPercentage.NinetyNine, 5000));
        }

        [Fact]
        public void ConfidenceIntervals_UseTheChosenTable()
        {
            // 1.96 × 10 / √25 = 3.92, so 100 ± 3.92 gives 96.08 and 103.92.
            var z = ConfidenceIntervalFunctions.FromStandardDeviation(
                100, 10, 25, ConfidenceIntervalPercentage.NinetyFive, CriticalValueTable.Z);
            Assert.Equal(96.08, z.LowerBound, 12);
            Assert.Equal(103.92, z.UpperBound, 12);

            // With standard error 1 the half-width is the critical value itself, and a sample size
            // of 10 is expected to give 2.228, the value asserted above for 10 degrees of freedom.
            var t = ConfidenceIntervalFunctions.FromStandardError(
                0, 1, 10, ConfidenceIntervalPercentage.NinetyFive, CriticalValueTable.StudentsT);
            Assert.Equal(-2.228, t.LowerBound, 12);
            Assert.Equal(2.228, t.UpperBound, 12);
        }

        [Fact]
        public void ConfidenceIntervals_ClampToBoundsAndRejectUnknownTables()
        {
            // The half-width 0.3 × critical value exceeds 0.5 for any critical value above about
            // 1.67, so both ends are expected to clamp to the bounds 0 and 1 passed last.
            var clamped = ConfidenceIntervalFunctions.FromStandardError(
                0.5, 0.3, 1000, ConfidenceIntervalPercentage.NinetyNine, CriticalValueTable.Z, 0, 1);
            Assert.Equal(0, clamped.LowerBound);
            Assert.Equal(1, clamped.UpperBound);

            // A table value outside the two declared members is expected to throw
            // NotImplementedException.
            Assert.Throws<NotImplementedException>(() => ConfidenceIntervalFunctions.FromStandardError(
                0, 1, 10, ConfidenceIntervalPercentage.NinetyFive, (CriticalValueTable)9));
        }
    }
}
