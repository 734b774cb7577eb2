namespace BRASATEC.Analysis.Mathematics.Statistics
{
    /// <summary>
    /// The table that gives the critical value of a confidence interval.
    /// </summary>
    public enum CriticalValueTable
    {
        StudentsT,
        Z
    }
}
