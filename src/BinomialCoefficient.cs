using System;

namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Provides deterministic helpers for computing binomial coefficients for small to medium parameter ranges.
    /// </summary>
    /// <remarks>
    /// This class exposes <see cref="Compute(int,int)"/>, which returns the
    /// exact value of the binomial coefficient C(n, k) when it fits in a
    /// <see cref="System.Int64"/> (signed 64-bit integer), and <see cref="TryCompute(int,int,out long)"/>.
    /// Parameter validation matches common combinatorial conventions: both
    /// n and k must be non-negative, and k must be less than or equal to n.
    /// </remarks>
    public static class BinomialCoefficient
    {
        /// <summary>
        /// Computes the binomial coefficient C(<paramref name="n"/>, <paramref name="k"/>) using pairwise reduction of
        /// the multiplicative form to delay intermediate overflow; on magnitude growth beyond
        /// <see cref="System.Int64"/>, the routine returns <see cref="System.Int64.MaxValue"/> as a sentinel.
        /// </summary>
        /// <param name="n">
        /// The total number of items. Must be a non-negative integer.
        /// </param>
        /// <param name="k">
        /// The number of items to choose. Must satisfy 0 &lt;= <paramref name="k"/> &lt;= <paramref name="n"/>.
        /// </param>
        /// <returns>
        /// The value of C(<paramref name="n"/>, <paramref name="k"/>) as a <see cref="System.Int64"/>; if the exact
        /// value exceeds the representable range of <see cref="System.Int64"/>, <see cref="System.Int64.MaxValue"/> is returned.
        /// </returns>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// Thrown when <paramref name="n"/> &lt; 0 or <paramref name="k"/> &lt; 0 or <paramref name="k"/> &gt; <paramref name="n"/>.
        /// </exception>
        /// <remarks>
        /// Complexity is linear in <paramref name="k"/> (after symmetry reduction C(<paramref name="n"/>, min(k, n−k)));
        /// the reduction uses exact integer pairing of numerator and denominator terms to avoid intermediate inexact
        /// rounding.
        /// </remarks>
        public static long Compute(int n, int k)
        {
            // Local Euclidean GCD; signs are dropped first so the result is never negative, and
            // Gcd(x, 0) returns x.
            static long Gcd(long a, long b)
            {
                if (a < 0) { a = -a; }
                if (b < 0) { b = -b; }
                while (b != 0)
                {
                    long t = a % b;
                    a = b;
                    b = t;
                }
                return a;
            }

            if (n < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(n), "n must be non-negative.");
            }

            if (k < 0 || k > n)
            {
                throw new ArgumentOutOfRangeException(nameof(k), $"k must satisfy 0 <= k <= n.");
            }

            // Use symmetry C(n, k) = C(n, n-k)
            int kk = (k <= n - k) ? k : n - k;

            // C(n, 0) and C(n, n) are 1, including C(0, 0).
            if (kk == 0)
            {
                return 1L;
            }
            
            if (kk == 1)
            {
                // C(n, 1) is n, so the loop is skipped for the single-factor case.
                return n;
            }

            long result = 1L;

            // Multiplicative computation with exact pairwise reduction
            // result = product_{i=1}^{kk} ( (n - kk + i) / i )
            for (int i = 1; i <= kk; i++)
            {
                // Numerators run from n-kk+1 up to n while divisors run 1..kk, so after step i the
                // result equals C(n-kk+i, i), an integer. Example C(6,2): i=1 gives 5, i=2 gives
                // 5*6/2 = 15.
                long numerator = n - kk + i;
                long divisor = i;

                // Reduce numerator and divisor against each other
                long g = Gcd(numerator, divisor);
                if (g > 1)
                {
                    numerator /= g;
                    divisor /= g;
                }

                // Reduce result and divisor against each other
                long g2 = Gcd(result, divisor);
                // Cancelling against the running result, not just the numerator, keeps the product
                // small enough to delay overflow for longer.
                if (g2 > 1)
                {
                    result /= g2;
                    divisor /= g2;
                }

                // After reduction, divisor must divide numerator exactly
                if (divisor != 1)
                {
                    // A remaining divisor that does not divide the numerator cannot happen for
                    // valid n and k, because each partial product is itself a binomial
                    // coefficient.
                    if (numerator % divisor == 0)
                    {
                        numerator /= divisor;
                        divisor = 1;
                    }
                    else
                    {
                        // Expected to be impossible for well-formed inputs
                        return long.MaxValue;
                    }
                }

                try
                {
                    // The checked multiply turns silent wraparound into an OverflowException,
                    // which is mapped to the long.MaxValue sentinel.
                    result = checked(result * numerator);
                }
                catch (OverflowException)
                {
                    return long.MaxValue; // sentinel (handled by TryCompute)
                }

                // With a checked product and non-negative factors this cannot go negative; it is a
                // second guard that keeps the same sentinel.
                if (result < 0L)
                {
                    return long.MaxValue;
                }
            }

            return result;
        }

        /// <summary>
        /// Attempts to compute the binomial coefficient C(n, k) safely.
        /// </summary>
        /// <param name="n">Total number of items.</param>
        /// <param name="k">Number of items to choose.</param>
        /// <param name="value">
        /// When this method returns true, contains the exact value of C(n, k).
        /// When it returns false (overflow or invalid arguments), contains 0.
        /// </param>
        /// <returns>
        /// True if the value was computed and returned in <paramref name="value"/>;
        /// false if computation failed due to overflow or invalid input.
        /// </returns>
        public static bool TryCompute(int n, int k, out long value)
        {
            try
            {
                value = Compute(n, k);
                // A true result equal to long.MaxValue would be reported as failure, because the
                // sentinel cannot be told apart from a real value.
                if (value == long.MaxValue)
                {
                    value = 0L;
                    return false;
                }
                return true;
            }
            catch (ArgumentOutOfRangeException)
            {
                value = 0L;
                return false;
            }
        }
    }
}
