/*
 * Draws 1000 seeded normal values, prints their mean and a 95% Student's t interval built from the
 * standard error, then prints the inverse of a fixed 2×2 matrix.
 */
using System;
using System.Linq;
using BRASATEC.Analysis.Mathematics;
using BRASATEC.Analysis.Mathematics.StatisticalDistributions;
using BRASATEC.Analysis.Mathematics.Statistics;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            // 1000 draws from N(10, 4), seeded so that every run prints the same numbers.
            var uniform = new MTUniformGenerator();
            uniform.Seed(42);
            // The sampler takes its uniforms from the generator seeded above, so the seed fixes
            // every later draw; the second argument of DrawNormal(10, 4) is a variance, giving a
            // standard deviation of 2.
            INormalDistributionSampler normal = new BoxMullerNormalSampler(uniform);
            double[] sample = Enumerable.Range(0, 1000).Select(i => normal.DrawNormal(10, 4)).ToArray();

            double mean = sample.Average();
            double standardError = sample.StandardError();
            ConfidenceInterval ci = ConfidenceIntervalFunctions.FromStandardError(
                mean, standardError, sample.Length, ConfidenceIntervalPercentage.NinetyFive, CriticalValueTable.StudentsT);
            Console.WriteLine($"mean {mean:F4}, standard error {standardError:F4}");
            Console.WriteLine($"{ConfidenceIntervalPercentage.NinetyFive.GetLowerCILabel()} {ci.LowerBound:F4}, "
                + $"{ConfidenceIntervalPercentage.NinetyFive.GetUpperCILabel()} {ci.UpperBound:F4}");

            double[,] matrix = { { 4, 7 }, { 2, 6 } };
            // The determinant is 4·6 − 7·2 = 10, so the printed inverse is [[6, −7], [−2, 4]] / 10
            // = [[0.60, −0.70], [−0.20, 0.40]].
            double[,] inverse = matrix.Inverse();
            Console.WriteLine($"inverse of [[4, 7], [2, 6]]: [[{inverse[0, 0]:F2}, {inverse[0, 1]:F2}], [{inverse[1, 0]:F2}, {inverse[1, 1]:F2}]]");
        }
    }
}
