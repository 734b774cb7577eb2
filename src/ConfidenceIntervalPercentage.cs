namespace BRASATEC.Analysis.Mathematics
{
    /// <summary>
    /// The supported confidence levels of a confidence interval.
    /// </summary>
    public enum ConfidenceIntervalPercentage
    {
        Eighty,
        Ninety,
        NinetyFive,
        NinetyNine
    }
}
