/*
 * Extension and static helpers that compute descriptive statistics over double sequences and
 * lists, Pearson chi-square tests and the upper-tail chi-square probability. The chi-square
 * probability runs through two incomplete-gamma routines. Each one hands off to the other outside
 * the region where its own series or continued fraction converges. Both rely on GammaLn, which
 * uses the two Horner evaluators. NonlinearityChiSquare feeds rescaled frequencies into
 * LeastSquares, and both of them write into the caller's frequency array. No method keeps state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics.Statistics
{
    public static class StatisticalFunctions
    {
        // The machine epsilon 2^-52 at which both incomplete-gamma loops stop.
        private const double machep = 2.220446049250313E-16;

        /// <summary>
        /// Sorts a copy with OrderBy and takes the middle element, or the mean of the two middle
        /// ones when the count is even. For 3, 1, 2, 4 the sorted array is 1, 2, 3, 4, middle is 2
        /// and the result is (2 + 3) / 2 = 2.5. The sequence is enumerated twice, once to count it
        /// and once to sort it. An empty sequence returns 0 rather than throwing.
        /// </summary>
        public static double Median(this IEnumerable<double> values)
        {
            var count = values.Count();
            if (count == 0)
                return 0;

            var valuesArray = values.OrderBy(n => n).ToArray();
            var middle = count / 2;
            if (count % 2 == 0)
            {
                return (valuesArray[middle - 1] + valuesArray[middle]) / 2;
            }

            return valuesArray[middle];
        }

        /// <summary>
        /// Projects each item through the selector and reuses the double overload, so an empty
        /// input also returns 0.
        /// </summary>
        public static double Median<T>(this IEnumerable<T> values, Func<T, double> predicate)
        {
            return Median(values.Select(x => predicate(x)));
        }
        
        /// <summary>
        /// Inputs: 2 vectors .  Output: the correlation
        /// http://mathworld.wolfram.com/CorrelationCoefficient.html
        /// </summary>
        public static double Correlation(this IList<double> xs, IList<double> ys)
        {
            // Computes Pearson correlation in a single pass: the five running sums give
            // population-form standard deviations and covariance, and their common 1/n factors
            // cancel in the ratio. For xs 1, 2, 3 and ys 2, 4, 6 this gives stdX ≈ 0.8165, stdY ≈
            // 1.633, covariance ≈ 1.333 and a result of 1.
            double sumX = 0;
            double sumX2 = 0;
            double sumY = 0;
            double sumY2 = 0;
            double sumXY = 0;

            //Work with the shortest array, preventing out of bounds exceptions
            int n = xs.Count < ys.Count ? xs.Count : ys.Count;
            // Only the first n pairs count, so trailing values of the longer list are ignored;
            // with n of 0 every sum is 0 and the divisions below produce NaN.
            for (int i = 0; i < n; i++)
            {
                double x = xs[i];
                double y = ys[i];
                sumX += x;
                sumX2 += (x * x);
                sumY += y;
                sumY2 += (y * y);
                sumXY += (x * y);
            }

            // Variance is taken as the mean of the squares minus the square of the mean. A
            // constant series gives 0 here, and the final division then yields NaN or an infinity.
            double stdX = Math.Sqrt(sumX2 / n - (sumX * sumX) / n / n);
            double stdY = Math.Sqrt(sumY2 / n - (sumY * sumY) / n / n);
            double covariance = (sumXY / n - sumX * sumY / n / n);
            return covariance / stdX / stdY;
        }

        /// <summary>
        /// Uses the population form, dividing the summed squared deviations by the count rather
        /// than count − 1. For 2, 4, 4, 4, 5, 5, 7, 9 (mean 5, squared deviations summing to 32)
        /// the result is sqrt(32 / 8) = 2. Average throws InvalidOperationException on an empty
        /// sequence, and the sequence is enumerated three times.
        /// </summary>
        public static double StandardDeviation(this IEnumerable<double> values)
        {
            var mean = values.Average();
            return Math.Sqrt(values.Select(x => (x - mean) * (x - mean)).Sum() / values.Count());
        }

        /// <summary>
        /// Converts each int to double and defers to the double overload, so the same population
        /// formula and the same empty-input exception apply.
        /// </summary>
        public static double StandardDeviation(this IEnumerable<int> values)
        {
            return StandardDeviation(values.Select(x => Convert.ToDouble(x)));
        }

        /// <summary>
        /// The estimate of the accuracy of the sample mean as an estimate of the population mean.  The smaller, the better.
        /// That is, the accuracy of the mean in estimating the population mean improves with the size of your sample.
        /// It is related to the standard deviation of the population as well, so larger spreads make measuring the mean more difficult.
        /// 
        /// Assumes population stddev is unknown relative to the sample stddev.
        /// </summary>
        public static double StandardError(this IEnumerable<double> values)
        {
            // Divides the population standard deviation by the square root of count - 1, which
            // equals the sample standard deviation over the square root of the count; a single
            // value gives 0 / 0.
            var result = StandardDeviation(values) / Math.Sqrt(values.Count() - 1);
            // When IsValid rejects the result, double.Epsilon is returned. That is the smallest
            // positive double, not machine epsilon, so a rejected result becomes a tiny positive
            // number rather than 0.
            return result.IsValid() ? result : double.Epsilon;
        }

        /// <summary>
        /// See Statistical Analysis of Gene Expression Microarray Data, Cambridge Press 2003.
        /// </summary>
        /// <returns>Weighted Standard Deviation and Weighted Standard Error </returns>
        public static (double, double) WeightedStdDev(double effectiveSampleSize, double sum, double sumSquared, double sumWeight, double averageWeight)
        {
            // The caller supplies the weighted sums, and the variance is (sumSquared − sum² /
            // sumWeight) / (sumWeight − averageWeight). For sum 10, sumSquared 30, sumWeight 4 and
            // averageWeight 1 this is (30 − 25) / 3 ≈ 1.667, a deviation of 1.291 and, with an
            // effective size of 4, an error of 0.645.
            var stdDev = Math.Sqrt((sumSquared - sum * sum / sumWeight) /
                                   (sumWeight - averageWeight));
            double stdErr = 0;
            // A negative quotient makes Math.Sqrt return NaN; if IsValid rejects the deviation,
            // both outputs are reported as 0.
            if (!stdDev.IsValid())
            {
                stdDev = 0;
            }
            else
            {
                stdErr = stdDev / Math.Sqrt(effectiveSampleSize);
                if (!stdErr.IsValid()) stdErr = 0;
            }

            return (stdDev, stdErr);
        }
        
        /// <summary>
        /// Averages |x[i] − y[i]| over two lists of equal length: x 1, 2, 3 and y 2, 2, 5 give (1 +
        /// 0 + 2) / 3 = 1. Two empty lists pass the size check, and then Average throws
        /// InvalidOperationException.
        /// </summary>
        public static double MeanAbsoluteError(this IList<double> x, IList<double> y)
        {
            if (x.Count != y.Count)
                throw new ArgumentException("The two vectors have different sizes");

            var absolutes = new List<double>();
            for (int i = 0; i < x.Count; i++)
            {
                absolutes.Add(Math.Abs(x[i] - y[i]));
            }
            return absolutes.Average();
        }

        /// <summary>
        /// Computes the regularised upper incomplete gamma Q(a, x) with a continued fraction whose
        /// convergents are pk / qk. Non-positive arguments return 1. For x below 1 or below a it
        /// returns 1 − IncompleteGammaFunction instead. That routine sends only the opposite region
        /// back here, and the two hand-off tests can never both hold for the same input, so the
        /// recursion goes at most one level deep.
        /// </summary>
        private static double ComplementedIncompleteGammaFunction(double a, double x)
        {
            const double bignum = 4503599627370496.0;
            const double biginv = 2.220446049250313E-16;

            if (x <= 0 || a <= 0)
                return 1.0;

            if (x < 1.0 || x < a)
                return 1.0 - IncompleteGammaFunction(a, x);

            // Takes the logarithm of the prefactor x^a e^−x / Γ(a) and keeps it in log space, so
            // large a or x do not overflow before exponentiation. Below the fixed cutoff the
            // result is returned as 0.
            var ax = a * Math.Log(x) - x - GammaLn(a);
            if (ax < -709.782712893384)
                return 0;

            ax = Math.Exp(ax);
            var y = 1.0 - a;
            var z = x + y + 1.0;
            double c = 0;
            double pkm1 = x + 1.0;
            double pk = z * x;
            var ans = pkm1 / pk;
            double pkm2 = 1.0;
            double qkm2 = x;
            double qkm1 = pk;
            double r;
            double t;
            double yc;

            // Each pass advances the three-term recurrence for the numerator and the denominator.
            // The loop stops once the relative change of the convergent is within machep, the
            // machine epsilon 2^-52, so convergents that differ only in the last bit also end it.
            do
            {
                c++;
                y++;
                z += 2.0;
                yc = y * c;
                var pk2 = pkm1 * z - pkm2 * yc;
                var qk2 = qkm1 * z - qkm2 * yc;
                // A zero denominator skips the update and forces another pass by setting t to 1.
                if (qk2 != 0)
                {
                    r = pk2 / qk2;
                    t = Math.Abs((ans - r) / r);
                    ans = r;
                }
                else
                {
                    t = 1.0;
                }
                pkm2 = pkm1;
                pkm1 = pk2;
                qkm2 = qkm1;
                qkm1 = qk2;
                // Scales all four terms by the same factor, which leaves the ratio pk / qk
                // unchanged while keeping the recurrences from overflowing.
                if (Math.Abs(pk2) > bignum)
                {
                    pkm2 *= biginv;
                    pkm1 *= biginv;
                    qkm2 *= biginv;
                    qkm1 *= biginv;
                }
            } while (t > machep);

            return ans * ax;
        }
        /// <summary>
        /// Computes the regularised lower incomplete gamma P(a, x) from its power series. Each term
        /// multiplies the last by x / (a + n), and the sum times the prefactor, divided by a, gives
        /// the result. Non-positive arguments return 0. When x exceeds both 1 and a, the
        /// continued-fraction route is used through 1 − Q.
        /// </summary>
        private static double IncompleteGammaFunction(double a, double x)
        {
            if (x <= 0.0 || a <= 0.0)
                return 0.0;

            if (x > 1.0 && x > a)
                return 1.0 - ComplementedIncompleteGammaFunction(a, x);

            var ax = a * Math.Log(x) - x - GammaLn(a);
            if (ax < -709.782712893384)
                return 0.0;

            ax = Math.Exp(ax);
            var r = a;
            var c = 1.0;
            var ans = 1.0;

            do
            {
                r++;
                c *= x / r;
                ans += c;
            } while ((c / ans) > machep);

            return (ans * ax / a);
        }
        /// <summary>
        /// Gives the upper-tail probability of a chi-square statistic x with df degrees of freedom
        /// as Q(df / 2, x / 2); for df 2 and x 2 that is Q(1, 1) = e^−1 ≈ 0.368. Negative x or df
        /// below 1 return 0. An x of 0 reaches the gamma routine and returns 1.
        /// </summary>
        public static double ChiSquaredC(double x, double df)
        {
            if (x < 0.0 || df < 1.0)
                return 0.0;

            return ComplementedIncompleteGammaFunction(df / 2, x / 2);
        }
        /// <summary>
        /// Evaluates <c><b>y:=</b>coef[0]*x<sup>n</sup>+coef[1]*x<sup>n-1</sup>+...+coef[n]</c>
        /// by Horner's rule.
        /// </summary>
        /// <returns><c>nth</c> degree polynomial evaluated at x</returns>
        private static double EvaluatePolynomial(double x, double[] coef, int n)
        {
            // coef must hold n + 1 entries. For coef 2, 3, 4 with n 2 at x 2 the steps are 2 → 7 →
            // 18, which is 2x² + 3x + 4.
            var ans = coef[0];
            for (var i = 1; i <= n; i++)
            {
                ans = (ans * x) + coef[i];
            }
            return ans;
        }
        /// <summary>
        /// Evaluates the polynomial of degree <b>n</b> given array <b>coef</b>, with an implied leading coefficient of 1.
        /// Evaluates  <c>y = x<sup>n</sup>+C<sub>0</sub>x<sup>n-1</sup>+C<sub>1</sub>x<sup>n-2</sup>+...+C<sub>n-1</sub></c>      
        /// Evaluation is by means of "Horner's rule".  
        /// Horner's rule is a method for polynomial evaluation named after William George Horner.
        /// </summary>
        /// <returns><c>nth</c> degree polynomial evaluated at <b>x</b></returns>

        private static double EvaluateMonicPolynomial(double x, double[] coef, int n)
        {

            // coef holds n entries here, because starting from x + coef[0] supplies the implied
            // leading 1. For coef 3, 4 with n 2 at x 2 the steps are 5 → 14, which is x² + 3x + 4.
            var ans = x + coef[0];
            for (var i = 1; i < n; i++)
            {
                ans = (ans * x) + coef[i];
            }
            return ans;
        }

        /// <summary>
        /// Returns the natural log of |Γ(x)| in three regimes. It uses the reflection formula below
        /// −34, recurrence plus a rational approximation below 13, and an asymptotic series above
        /// that. Non-positive integers are poles and throw ArithmeticException, as do arguments
        /// above MAXLGM.
        /// </summary>
        private static double GammaLn(double x)
        {
            const double LOGPI = 1.14472988584940017414;
            const double MAXLGM = 2.556348e305;
            const double SQTPI = 2.50662827463100050242E0;
            double z;

            double[] a = new[]{
             8.11614167470508450300E-4,
            -5.95061904284301438324E-4,
             7.93650340457716943945E-4,
            -2.77777777730099687205E-3,
             8.33333333333331927722E-2 };
            double[] b = new[]{
            -1.37825152569120859100E3,
            -3.88016315134637840924E4,
            -3.31612992738871184744E5,
            -1.16237097492762307383E6,
            -1.72173700820839662146E6,
            -8.53555664245765465627E5 };
            double[] c = new[]{
            -3.51815701436523470549E2,
            -1.70642106651881159223E4,
            -2.20528590553854454839E5,
            -1.13933444367982507207E6,
            -2.53252307177582951285E6,
            -2.01889141433532773231E6 };

            // Applies the reflection ln|Γ(x)| = ln π − ln|q sin(πz)| − lnΓ(q) with q = −x. Here z
            // is the distance from q to its nearest integer, at most 0.5, so sin(πz) stays
            // positive.
            if (x < -34.0)
            {
                var q = -x;
                var w = GammaLn(q);
                var p = Math.Floor(q);
                if (p == q) throw new ArithmeticException("lgam: Overflow");

                z = q - p;
                if (z > 0.5)
                {
                    p += 1.0;
                    z = p - q;
                }
                z = q * Math.Sin(Math.PI * z);
                if (z == 0.0) throw new ArithmeticException("lgamma: Overflow");

                z = LOGPI - Math.Log(z) - w;
                return z;
            }

            // Shifts x into [2, 3) while collecting the product of the steps in z, using Γ(x + 1)
            // = xΓ(x). For x 4.5 the first loop makes z = 3.5 × 2.5 = 8.75 and x = 2.5, and the
            // result is ln 8.75 plus the approximation for lnΓ(2.5). For x 3 it stops at exactly 2
            // and returns ln 2.
            if (x < 13.0)
            {
                z = 1.0;
                while (x >= 3.0)
                {
                    x -= 1.0;
                    z *= x;
                }

                // Steps values below 2 upward by dividing z by x, so z can turn negative for
                // negative x; its sign is dropped below because only |Γ| is returned.
                while (x < 2.0)
                {
                    if (x == 0.0) throw new ArithmeticException("lgamma: Overflow");

                    z /= x;
                    x += 1.0;
                }
                if (z < 0.0) z = -z;
                if (x == 2.0) return Math.Log(z);
                x -= 2.0;
                // The rational approximation covers x − 2 in [0, 1) with a degree-5 numerator over
                // a monic degree-6 denominator.
                double p = x * EvaluatePolynomial(x, b, 5) / EvaluateMonicPolynomial(x, c, 6);
                return Math.Log(z) + p;
            }

            if (x > MAXLGM) throw new ArithmeticException("lgamma: Overflow");

            // Uses Stirling's form (x − ½) ln x − x + ½ ln 2π. Beyond 1e8 the correction terms are
            // dropped, from 1000 a short inline series is added, and below that the a coefficients
            // supply the correction in powers of 1/x².
            var q2 = (x - 0.5) * Math.Log(x) - x + Math.Log(SQTPI);
            if (x > 1.0e8) return q2;

            var p2 = 1.0 / (x * x);
            if (x >= 1000.0) q2 += ((7.9365079365079365079365e-4 * p2
                 - 2.7777777777777777777778e-3) * p2 + 0.0833333333333333333333) / x;
            else q2 += EvaluatePolynomial(p2, a, 4) / x;
            return q2;
        }

        /// <summary>
        /// Runs the same test and discards the low-expected-frequency flag.
        /// </summary>
        public static double RelationshipChiSquare(IList<double> adOccurrences, IList<double> adFrequencies)
        {
            return RelationshipChiSquare(adOccurrences, adFrequencies, out _);
        }
        /// <summary>
        /// Computes a Pearson chi-square of the observed frequencies against counts expected from
        /// the occurrence proportions, expected[i] = occurrences[i] / Σoccurrences × Σfrequencies.
        /// Occurrences 1, 1 and frequencies 30, 10 give expected counts 20, 20 and 100 / 20 + 100 /
        /// 20 = 10.
        /// </summary>
        public static double RelationshipChiSquare(IList<double> adOccurrences, IList<double> adFrequencies, out bool bLowExpectedFrequencies)
        {
            double dSumOccurrences = 0;
            double dSumFrequencies = 0;
            // The sums run over adOccurrences.Count while the expected array is sized by
            // adFrequencies.Count, so both lists need the same length. An occurrence of 0 gives an
            // expected value of 0 and a division by zero in that term.
            for (int i = 0; i < adOccurrences.Count; i++)
            {
                dSumOccurrences += adOccurrences[i];
                dSumFrequencies += adFrequencies[i];
            }

            double[] adExpected = new double[adFrequencies.Count];
            for (int i = 0; i < adExpected.Length; i++)
                adExpected[i] = adOccurrences[i] / dSumOccurrences * dSumFrequencies;

            // Flags any expected count below 5, the usual threshold under which the chi-square
            // approximation is treated as unreliable; the statistic is still returned.
            bLowExpectedFrequencies = adExpected.Where(d => d < 5).Any();

            double dChiSquare = 0;
            for (int i = 0; i < adExpected.Length; i++)
            {
                double dTemp = adFrequencies[i] - adExpected[i];
                dTemp *= dTemp;
                dTemp /= adExpected[i];

                dChiSquare += dTemp;
            }

            return dChiSquare;
        }

        /// <summary>
        /// Runs the same test and discards the flag; adFrequencies is still modified in place.
        /// </summary>
        public static double NonlinearityChiSquare(double[] adValues, double[] adOccurrences, double[] adFrequencies)
        {
            return NonlinearityChiSquare(adValues, adOccurrences, adFrequencies, out _);
        }

        /// <summary>
        /// Will normalize the frequencies by the occurrences so that the chi-squared calculation is based on a normalized nature.
        /// IE: If you have two variables, a choice of 1 and the other a choice of 4, their distribution can still be considered 'correlated'
        ///         after this statis-modifying action (since the power of the 1 is still through the roof)
        /// </summary>
        public static double NonlinearityChiSquare(double[] adValues, double[] adOccurrences, double[] adFrequencies, out bool bLowExpectedFrequencies)
        {
            // Averages the occurrences across states; an empty array gives 0 / 0 = NaN.
            double dAverageStateOccurrence = 0;
            for (int i = 0; i < adOccurrences.Length; i++)
                dAverageStateOccurrence += adOccurrences[i];
            dAverageStateOccurrence /= adOccurrences.Length;

            // Rescales each frequency in the caller's array to the average occurrence: occurrences
            // 2, 4 (average 3) turn frequencies 10, 20 into 15, 15. A zero occurrence makes that
            // frequency infinite or NaN.
            for (int i = 0; i < adFrequencies.Length; i++)
                adFrequencies[i] *= dAverageStateOccurrence / adOccurrences[i];

            // Fits ln(frequency) as a straight line in the value, so the expected counts below
            // follow an exponential curve. LeastSquares may first add 1 to every frequency, and
            // the raised values are the ones compared below.
            LeastSquares(adValues, adFrequencies, out var dIntercept, out var dCoefficient);

            var adExpected = new double[adFrequencies.Length];
            for (int i = 0; i < adExpected.Length; i++)
            {
                adExpected[i] = Math.Exp(adValues[i] * dCoefficient + dIntercept);
            }

            //maintain out value for lower bins being used
            bLowExpectedFrequencies = adExpected.Where(d => d < 5).Any();

            // Sums (observed − fitted)² / fitted; the fitted values come from Math.Exp and so are
            // never negative.
            double dChiSquare = 0;
            for (int i = 0; i < adExpected.Length; i++)
            {
                double dTemp = adFrequencies[i] - adExpected[i];
                dTemp *= dTemp;
                dTemp /= adExpected[i];
                dChiSquare += dTemp;
            }

            return dChiSquare;
        }

        /// <summary>
        /// If any frequency has a value of '0', all frequencies will be incremented by 1, so that logrithmic numbers can be obtained.
        /// </summary>
        private static void LeastSquares(double[] adX, double[] adY, out double dIntercept, out double dCoefficient)
        {
            // Runs an ordinary least squares fit of ln(adY) on adX, giving ln y = intercept +
            // slope × x; dLogY holds each ln y. For x 0, 1 and y e, e³ the centred sums are XY
            // 1 and XX 0.5, so the slope is 2 and the intercept is 4 / 2 − 2 × 1 / 2 = 1.
            double dLogY;

            double dSumX = 0;
            double dSumY = 0;
            double dSumXX = 0;
            double dSumYY = 0;
            double dSumXY = 0;

            //a frequency of 0 will cause an error in the next logarithmic computation, so we increment them up to lowest non-zero value
            if (adY.Where(d => d == 0).Any())
            {
                // The increment shifts every entry, not only the zeros, and writes through to the
                // caller's array.
                for (int i = 0; i < adY.Length; i++)
                    adY[i]++;
            }

            for (int i = 0; i < adX.Length; i++)
            {
                dLogY = Math.Log(adY[i]);

                dSumX += adX[i];
                dSumY += dLogY;
                dSumXX += adX[i] * adX[i];
                dSumYY += dLogY * dLogY;
                dSumXY += adX[i] * dLogY;
            }
            // Turns the raw sums into centred sums, Σxy − ΣxΣy / n and Σx² − (Σx)² / n.
            dSumXY -= dSumX * dSumY / adX.Length;
            dSumXX -= dSumX * dSumX / adX.Length;
            dSumYY -= dSumY * dSumY / adX.Length;

            dCoefficient = 0;
            // When all x are equal the centred Σx² is 0, so the slope stays 0 and the intercept
            // becomes the mean of ln y.
            if (dSumXX > 0)
            {
                dCoefficient = (dSumXY / dSumXX);
            }

            dIntercept = dSumY / adX.Length - dCoefficient * dSumX / adX.Length;
        }

        /// <summary>
        /// Effective sample size or the 'number of independent samples' that you have.
        /// When weights are may be correlated, this will attempt to discern the number of pure/independent samples that were used to calculate a given value.
        /// Ex: if the size is 7 but the effective is 5, then we can expect that two of our weights are in fact correlated with one another and has skewed the count of how many *truly* different data points/measures were used to calculate one point.
        /// </summary>
        public static double EffectiveSampleSize(this IEnumerable<double> weights)
        {
            // Computes (Σw)² / Σw². Four weights of 1 give 16 / 4 = 4, while 2, 1, 1 give 16 / 6 ≈
            // 2.67, so uneven weights pull the result below the count. A zero sum returns 0 before
            // the division, and the sequence is enumerated twice.
            var sum = weights.Sum();
            if (sum == 0) return 0;

            var sumSquared = weights.Sum(x => x * x);
            return sum * sum / sumSquared;
        }
    }
}
