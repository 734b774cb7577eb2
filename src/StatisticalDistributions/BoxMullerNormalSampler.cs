/*
 * Produces standard normal samples from a uniform sampler and builds scaled, shifted and
 * correlated draws from them. DrawNormal refills a shared queue in batches whenever it runs dry,
 * and every other method takes values from that queue through DrawNormal. The vector methods also
 * overwrite the _temp field on each call. An instance therefore carries state across calls, and
 * its output depends on the order of those calls.
 */
using System;
using System.Collections.Generic;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics.StatisticalDistributions
{
    public class BoxMullerNormalSampler : INormalDistributionSampler
    {
        private readonly IUniformDistributionSampler _rand;

        /// <summary>
        /// Holds buffered normals waiting to be handed out; each refill adds two per iteration, so
        /// 2 × _queSize values.
        /// </summary>
        private readonly Queue<double> _que = new Queue<double>();

        private double[] _temp;

        private readonly int _queSize = 500;

        /// <summary>
        /// quesize sets the number of accepted point pairs per refill; 0 or less leaves the queue
        /// empty, and the first Dequeue throws InvalidOperationException.
        /// </summary>
        public BoxMullerNormalSampler(IUniformDistributionSampler rand, int quesize = 500)
        {
            _queSize = quesize;
            _rand = rand;
        }
        /// <summary>
        /// Generates a sample from a normal distribution, with mean (mu) of 0 and variance (sigma^2) of 1.
        /// </summary>
        public double DrawNormal()
        {
            // Uses polar rejection: it picks points uniformly in the square [−1, 1)² and keeps
            // only those strictly inside the unit circle and away from the origin, where the
            // logarithm and the division are defined. Each kept point becomes two independent
            // standard normals scaled by sqrt(−2 ln w / w). This relies on NextDouble(2.0)
            // returning values in [0, 2).
            if (_que.Count == 0)
                for (var i = 0; i < _queSize; i++)
                {
                    double x, y, w;
                    do
                    {
                        x = _rand.NextDouble(2.0) - 1;
                        y = _rand.NextDouble(2.0) - 1;
                        w = Math.Pow(x, 2) + Math.Pow(y, 2);
                    } while (w <= 0 || w >= 1);
                    var r = Math.Sqrt(-2 * Math.Log(w) / w);
                    _que.Enqueue(y * r);
                    _que.Enqueue(x * r);
                }
            return _que.Dequeue();
        }

        /// <summary>
        /// Draws a sample from the specified normal distribution
        /// </summary>
        /// <param name="dMean">The mean.</param>
        /// <param name="dVariance">The variance.</param>
        public double DrawNormal(double dMean, double dVariance)
        {
            // Scales by the standard deviation, so the second argument is a variance: mean 10 and
            // variance 4 turn a standard draw of 1.5 into 13.
            return DrawNormal() * Math.Sqrt(dVariance) + dMean;
        }

        /// <summary>
        /// Draws a vector of numbers, normally distributed around the mean, using the Box-Muller method and the given covariance
        /// </summary>
        /// <param name="aadCovariances">A matrix of covariances which correspond to the vector</param>
        /// <param name="adVector">An array where the output will be stored.</param>
        public void DrawNormalVector(double[,] aadCovariances, ref double[] adVector)
        {
            // adVector's length sets the dimension, and the matrix must be at least that size in
            // both directions. The result is M·z for a standard normal vector z, so its covariance
            // is M·Mᵀ. Passing a lower-triangular L with L·Lᵀ = C gives draws with covariance C.
            int iDimensions = adVector.Length;

            _temp = new double[iDimensions];

            for (int i = 0; i < iDimensions; i++)
                _temp[i] = DrawNormal();

            // The products are accumulated into adVector, so it has to start at zero.
            adVector.InitializeZero();
            for (int i = 0; i < iDimensions; i++)
                for (int j = 0; j < iDimensions; j++)
                    adVector[i] += aadCovariances[i, j] * _temp[j];
        }

        /// <summary>
        /// Draws a vector of numbers, normally distributed around the mean, using the Box-Muller method and the given covariance
        /// </summary>
        /// <param name="aadCovariances">A matrix of covariances which correspond to the vector</param>
        /// <param name="adVector">output values</param>
        public void DrawNormalVector(double[][] aadCovariances, ref double[] adVector)
        {
            // Works like the rectangular-array version but takes a jagged matrix, each of whose
            // rows must hold at least iDimensions entries.
            int iDimensions = adVector.Length;

            _temp = new double[iDimensions];

            for (int i = 0; i < iDimensions; i++)
                _temp[i] = DrawNormal();

            adVector.InitializeZero();
            for (int i = 0; i < iDimensions; i++)
                for (int j = 0; j < iDimensions; j++)
                    adVector[i] += aadCovariances[i][j] * _temp[j];
        }

        /// <summary>
        /// Adds adMeans to the transformed draw by copying them in as the starting values; adMeans
        /// must not be longer than adVector, or CopyTo throws.
        /// </summary>
        public void DrawNormalVector(double[] adMeans, double[,] aadCovariances, ref double[] adVector)
        {
            int iDimensions = adVector.Length;

            _temp = new double[iDimensions];

            for (int i = 0; i < iDimensions; i++)
                _temp[i] = DrawNormal();

            adMeans.CopyTo(adVector, 0);
            for (int i = 0; i < iDimensions; i++)
                for (int j = 0; j < iDimensions; j++)
                    adVector[i] += aadCovariances[i, j] * _temp[j];
        }

        /// <summary>
        /// Jagged-matrix form of the mean-shifted draw, with the same length rules.
        /// </summary>
        public void DrawNormalVector(double[] adMeans, double[][] aadCovariances, ref double[] adVector)
        {
            int iDimensions = adVector.Length;

            _temp = new double[iDimensions];

            for (int i = 0; i < iDimensions; i++)
                _temp[i] = DrawNormal();

            adMeans.CopyTo(adVector, 0);
            for (int i = 0; i < iDimensions; i++)
                for (int j = 0; j < iDimensions; j++)
                    adVector[i] += aadCovariances[i][j] * _temp[j];
        }
    }
}
