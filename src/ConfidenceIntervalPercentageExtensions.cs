using System;

namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// Provides conversion utilities for confidence interval percentage values and their corresponding textual labels.
    /// </summary>
    /// <remarks>
    /// This class exposes deterministic helpers that map between numeric confidence levels (for example, 0.95)
    /// and either (1) a canonical <see cref="ConfidenceIntervalPercentage"/> enum value or (2) a human-readable
    /// lower/upper bound label (for example, "Lower 95% CI"). No state is shared; unsupported inputs result
    /// in an <see cref="ArgumentException"/>.
    /// </remarks>
    public static class ConfidenceIntervalPercentageExtensions
    {
        /// <summary>
        /// Returns the canonical textual label associated with the given <see cref="ConfidenceIntervalPercentage"/>, suitable for
        /// display or export as the lower bound of a confidence interval (e.g., "Lower 95% CI").
        /// </summary>
        /// <param name="confidence">The confidence percentage whose lower bound label should be retrieved.</param>
        /// <returns>A non-empty ASCII string containing the lower bound label for the specified confidence level.</returns>
        /// <exception cref="System.ArgumentException">Thrown when <paramref name="confidence"/> is not one of the supported enum values.</exception>
        /// <remarks>
        /// Output strings are constant and culture-invariant; no locale-specific formatting or localization is performed.
        /// The returned label is a fixed token and is not derived from any runtime information, hence identical for equal inputs.
        /// </remarks>
        public static string GetLowerCILabel(this ConfidenceIntervalPercentage confidence)
        {
            // Only the four defined members map to labels; any other integer cast to the enum
            // throws, and so does GetUpperCILabel.
            return confidence switch
            {
                ConfidenceIntervalPercentage.Eighty => "Lower 80% CI",
                ConfidenceIntervalPercentage.Ninety => "Lower 90% CI",
                ConfidenceIntervalPercentage.NinetyFive => "Lower 95% CI",
                ConfidenceIntervalPercentage.NinetyNine => "Lower 99% CI",
                _ => throw new ArgumentException($"Invalid confidence {confidence}"),
            };
        }

        /// <summary>
        /// Returns the predefined textual label for the given confidence level’s upper bound.
        /// </summary>
        /// <param name="confidence">The confidence level whose upper bound label is requested.</param>
        /// <returns>
        /// The fixed, culture-invariant label string associated with the specified <paramref name="confidence"/> level.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// Thrown when <paramref name="confidence"/> is not one of the supported enum members.
        /// </exception>
        /// <remarks>
        /// Label strings are hard-coded literals and do not depend on any state, configuration, or environment.
        /// </remarks>
        public static string GetUpperCILabel(this ConfidenceIntervalPercentage confidence)
        {
            return confidence switch
            {
                ConfidenceIntervalPercentage.Eighty => "Upper 80% CI",
                ConfidenceIntervalPercentage.Ninety => "Upper 90% CI",
                ConfidenceIntervalPercentage.NinetyFive => "Upper 95% CI",
                ConfidenceIntervalPercentage.NinetyNine => "Upper 99% CI",
                _ => throw new ArgumentException($"Invalid confidence {confidence}"),
            };
        }

        /// <summary>
        /// Converts a decimal confidence level to its corresponding <see cref="ConfidenceIntervalPercentage"/> enum value.
        /// </summary>
        /// <param name="confidence">Decimal confidence value (e.g., 0.80, 0.90, 0.95, 0.99).</param>
        /// <returns>The <see cref="ConfidenceIntervalPercentage"/> enum value corresponding to <paramref name="confidence"/>.</returns>
        /// <exception cref="ArgumentException">Thrown when <paramref name="confidence"/> is not one of the supported values.</exception>
        /// <remarks>
        /// The method has no configurable parameters beyond the level input; no random state or side effects are involved.
        /// The input value is tested with exact floating-point equality; unsupported values result in a defined exception.
        /// </remarks>
        public static ConfidenceIntervalPercentage ToConfidenceIntervalPercentage(this double confidence)
        {
            // Exact equality means a computed level such as 1 - 0.05 (0.95000000000000007) does
            // not match 0.95 and throws. Callers should pass the literal constants.
            if (confidence == 0.8)
            {
                return ConfidenceIntervalPercentage.Eighty;
            }
            else if (confidence == 0.9)
            {
                return ConfidenceIntervalPercentage.Ninety;
            }
            else if (confidence == 0.95)
            {
                return ConfidenceIntervalPercentage.NinetyFive;
            }
            else if (confidence == 0.99)
            {
                return ConfidenceIntervalPercentage.NinetyNine;
            }
            // Every unmatched value throws, including NaN and percentages written as 95 instead of
            // 0.95.
            throw new ArgumentException($"Invalid confidence {confidence}");
        }
    }
}
