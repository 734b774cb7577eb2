using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Encapsulates an inclusive [LowerBound, UpperBound] real-valued interval for statistical confidence reporting.
    /// </summary>
    /// <remarks>
    /// This type represents an ordered bound pair suitable for confidence interval transport and downstream display/serialization; it does not perform statistical estimation by itself.
    /// The interval is read-only after construction (constructor-only initialization), and the provided bounds are stored as given.
    /// </remarks>
    public readonly struct ConfidenceInterval
    {
        /// <summary>
        /// Initializes a new confidence interval object with the specified lower and upper bounds.
        /// </summary>
        /// <remarks>
        /// No parameter validation or limits are applied here.
        /// </remarks>
        /// <param name="lowerBound"> Lower bound value. </param>
        /// <param name="upperBound"> Upper bound value. </param>
        public ConfidenceInterval(double lowerBound, double upperBound)
        {
            // The bounds are stored as given, so LowerBound may exceed UpperBound, and NaN is
            // kept.
            LowerBound = lowerBound;
            UpperBound = upperBound;
        }

        /// <summary>
        /// Lower bound of the confidence interval.
        /// </summary>
        /// <remarks>
        /// Get-only; set only in the constructor.
        /// </remarks>
        public double LowerBound { get; }

        /// <summary>
        /// Upper bound of the confidence interval.
        /// </summary>
        /// <remarks>
        /// Get-only; set only in the constructor.
        /// </remarks>
        public double UpperBound { get; }
    }
}
