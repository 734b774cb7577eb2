namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    /// <summary>
    /// A source of normally distributed numbers and of correlated normal vectors.
    /// </summary>
    public interface INormalDistributionSampler
    {
        double DrawNormal();

        double DrawNormal(double dMean, double dVariance);

        void DrawNormalVector(double[,] aadCovariances, ref double[] adVector);

        void DrawNormalVector(double[][] aadCovariances, ref double[] adVector);

        void DrawNormalVector(double[] adMeans, double[,] aadCovariances, ref double[] adVector);

        void DrawNormalVector(double[] adMeans, double[][] aadCovariances, ref double[] adVector);
    }
}
