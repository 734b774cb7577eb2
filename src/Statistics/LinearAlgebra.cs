using System;
using System.Linq;
using System.Threading.Tasks;
using BRASATEC.Extensions.Core;

namespace BRASATEC.Analysis.Mathematics.Statistics
{
    //
    // Summary:
    //     Generic Linear Algebra tools for linear algebra operations in statistical routines
    //
    // Remarks:
    //     General Matrix operators which are broadly useful for understanding general linear algebra
    //     It also includes some elementary matrix operations useful for statistical techniques
    public static class LinearAlgebra
    {
        //
        // Summary:
        //     Determinant of a matrix
        //
        // Parameters:
        //   originalMatrix:
        //     Two dimensional array of double values
        //
        // Returns:
        //     Determinant of the matrix
        //
        // Remarks:
        //     Gaussian Elimination is used to triangularize the matrix
        //---------------------------------------------------------------------------
        public static double Determinant(this double[,] originalMatrix)
        {
            // The elimination runs on a copy so the caller's matrix is not changed. For a 0x0
            // matrix no loop body runs and the result is 1.0.
            double[,] matrix = originalMatrix.Copy();
            if (matrix.RowCount() != matrix.ColumnCount())
            {
                throw new Exception("Could not invert the matrix because the matrix is not square.");
            }
            var n = matrix.RowCount();
            var det = 1.0;
            // Forward elimination, swapping rows at a zero pivot. The determinant is then the
            // signed product of the diagonal of the upper-triangular result. Worked example:
            // [[2,1],[4,3]] has factor 4/2 = 2, row 1 becomes [0,1], and det = 2*1 = 2.
            for (int i = 0; i < n - 1; i++)
            {
                // A zero on the diagonal is replaced by a lower row with a nonzero entry in this
                // column; each swap negates the determinant.
                if (matrix[i, i] == 0.0)
                {
                    var p = i + 1;
                    while (p < n && matrix[p, i] == 0.0)
                    {
                        p++;
                    }
                    if (p == n)
                    {
                        // no pivot row in this column means the determinant is zero, so we can stop
                        return 0.0;
                    }
                    for (int j = i; j < n; j++)
                    {
                        (matrix[p, j], matrix[i, j]) = (matrix[i, j], matrix[p, j]);
                    }
                    det = -det;
                }

                for (int k = i + 1; k < n; k++)
                {
                    if (matrix[k, i] == 0.0)
                    {
                        continue;
                    }
                    var factor = matrix[k, i] / matrix[i, i];
                    // The inner loop starts at column i because the entries to the left in both
                    // rows are already zero.
                    for (int j = i; j < n; j++)
                    {
                        matrix[k, j] -= factor * matrix[i, j];
                    }
                }
            }
            // Row subtraction leaves the determinant unchanged, so the product of the diagonal,
            // signed by the swaps, is the result. Any zero in the last diagonal position yields
            // 0.0 through this product.
            for (int i = 0; i < n; i++)
            {
                det *= matrix[i, i];
            }
            return det;
        } // public static double Determinant(this double[,] originalMatrix)
          //---------------------------------------------------------------------------

        //
        // Summary:
        //     Determinant of a matrix
        //
        // Parameters:
        //   originalMatrix:
        //     Jagged array of double values
        //
        // Returns:
        //     Determinant of the matrix
        //
        // Remarks:
        //     Gaussian Elimination is used to triangularize the matrix
        //---------------------------------------------------------------------------
        public static double Determinant(this double[][] originalMatrix)
        {
            // Same method as the rectangular version. The work is done on a copy, so the input
            // stays as it was. An empty matrix returns 1.0.
            double[][] matrix = originalMatrix.Copy();
            if (matrix.RowCount() != matrix.ColumnCount())
            {
                throw new Exception("Could not invert the matrix because the matrix is not square.");
            }
            var n = matrix.Length;
            var det = 1.0;
            // Gaussian elimination, exchanging rows at a zero pivot; each exchange negates det.
            for (int i = 0; i < n - 1; i++)
            {
                if (matrix[i][i] == 0.0)
                {
                    var p = i + 1;
                    while (p < n && matrix[p][i] == 0.0)
                    {
                        p++;
                    }
                    if (p == n)
                    {
                        // no pivot row in this column means the determinant is zero, so we can stop
                        return 0.0;
                    }
                    (matrix[p], matrix[i]) = (matrix[i], matrix[p]);
                    det = -det;
                }

                for (int k = i + 1; k < n; k++)
                {
                    if (matrix[k][i] == 0.0)
                    {
                        continue;
                    }
                    var factor = matrix[k][i] / matrix[i][i];
                    // Columns before i are already zero in row k and in the pivot row, so starting
                    // at i skips work only.
                    for (int j = i; j < n; j++)
                    {
                        matrix[k][j] -= factor * matrix[i][j];
                    }
                }
            }
            for (int i = 0; i < n; i++)
            {
                det *= matrix[i][i];
            }
            return det;
        } // public static double Determinant(this double[][] originalMatrix)
          //---------------------------------------------------------------------------

        //
        // Summary:
        //     Inverse of a matrix by row-column pivoting
        //
        // Parameters:
        //   matrix:
        //     Matrix to invert
        //
        // Returns:
        //     Inverse of the matrix
        //
        // Remarks:
        //       Gauss-Jordan elimination : is used for the inverse {M } = {Id}
        //---------------------------------------------------------------------------
        public static double[,] Inverse(this double[,] matrix)
        {
            // Only the shape is checked here; singularity is found during elimination and reported
            // as CannotInvertMatrixException, so callers can tell a bad shape from a singular
            // matrix by the exception type.
            if (matrix.RowCount() != matrix.ColumnCount())
            {
                throw new System.Exception("Could not invert matrix because matrix is not square.");
            }
            int n = matrix.RowCount();
            // The elimination works on a copy so the caller's matrix is left as it was; ip starts
            // as the identity and receives every row operation applied to lhs, so that it ends up
            // as the inverse.
            double[,] lhs = matrix.Copy();
            var ip = new double[n, n];
            ip.InitializeIdentity(1.0);
            // Forward pass with partial pivoting. For column i, the row at or below i with the
            // largest absolute value becomes the pivot. A strictly greater test keeps the upper
            // row on ties, and an all-zero column leaves imax at i so that the zero check below
            // throws.
            for (int i = 0; i < n; i++)
            {
                double rowmax = 0.0;
                int imax = i;
                for (int j = i; j < n; j++)
                {
                    var d = Math.Abs(lhs[j, i]);

                    if (d > rowmax)
                    {
                        rowmax = d;
                        imax = j;
                    }
                }
                // Columns left of i are already zero in rows i and below, so lhs only needs
                // swapping from column i on. ip is swapped across the full width because its rows
                // are dense.
                if (imax != i)
                {
                    for (int k = i; k < n; k++)
                    {
                        (lhs[imax, k], lhs[i, k]) = (lhs[i, k], lhs[imax, k]);
                    }
                    for (int k = 0; k < n; k++)
                    {
                        (ip[imax, k], ip[i, k]) = (ip[i, k], ip[imax, k]);
                    }
                }
                // The zero-pivot test sits inside the j loop, so it never runs when i is the last
                // row. A zero in the last diagonal is caught by the check at the start of the
                // backward pass.
                for (int j = i + 1; j < n; j++)
                {
                    if (lhs[i, i] == 0)
                    {
                        throw new CannotInvertMatrixException("Could not invert matrix while subtracting lower-triangle.");
                    }
                    // Rows that already hold a zero in column i are skipped. Subtracting a zero
                    // multiple would change nothing.
                    if (lhs[j, i] != 0.0)
                    {
                        var factor = lhs[j, i] / lhs[i, i];
                        for (int k = i; k < n; k++)
                        {
                            lhs[j, k] -= factor * lhs[i, k];
                        }
                        for (int k = 0; k < n; k++)
                        {
                            ip[j, k] -= factor * ip[i, k];
                        }
                    }
                }
            }
            // Upper triangle elimination
            for (int ip1 = n - 1; ip1 >= 0; ip1--)
            {
                if (lhs[ip1, ip1] == 0)
                {
                    throw new CannotInvertMatrixException("Could not invert matrix after upper-triangle.");
                }
                for (int ip2 = ip1 - 1; ip2 >= 0; ip2--)
                {
                    var factor = lhs[ip2, ip1] / lhs[ip1, ip1];
                    if (factor != 0.0)
                    {
                        for (int j = 0; j < n; j++)
                        {
                            ip[ip2, j] -= factor * ip[ip1, j];
                        }
                    }
                    lhs[ip2, ip1] = 0;
                }
            }
            // Dividing each row by its remaining diagonal gives the inverse. Continuing the
            // example, [6,-2]/4 = [1.5,-0.5] and [1,-0.5]/-0.5 = [-2,1]. Both diagonals are known
            // to be nonzero from the checks above.
            for (int i = 0; i < n; i++)
            {
                var d = lhs[i, i];
                for (int j = 0; j < n; j++)
                {
                    ip[i, j] /= d;
                }
            }
            return ip;
        }//public static double [,] Inverse(this double [,] matrix)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Inverse of a matrix by row-column pivoting
        //
        // Parameters:
        //   matrix:
        //     Matrix to invert
        //
        // Returns:
        //     Inverse of the matrix
        //
        // Remarks:
        //       Gauss-Jordan elimination : is used for the inverse {M } = {Id}
        //---------------------------------------------------------------------------
        public static double[][] Inverse(this double[][] matrix)
        {
            if (matrix.RowCount() != matrix.ColumnCount())
            {
                throw new System.Exception("Could not invert matrix because matrix is not square.");
            }
            int n = matrix.RowCount();
            double[][] lhs = matrix.Copy();
            var ip = MatrixExtensions.AllocateMatrix<double>(n);
            ip.InitializeIdentity(1.0);
            // Same forward pass with partial pivoting as the rectangular version. The largest
            // absolute value at or below row i in column i becomes the pivot, and ties keep the
            // upper row.
            for (int i = 0; i < n; i++)
            {
                double rowmax = 0.0;
                int imax = i;
                for (int j = i; j < n; j++)
                {
                    var d = Math.Abs(lhs[j][i]);

                    if (d > rowmax)
                    {
                        rowmax = d;
                        imax = j;
                    }
                }
                // Columns left of i are already zero from row i down, so lhs is swapped from
                // column i only, while ip is swapped across its whole row.
                if (imax != i)
                {
                    for (int k = i; k < n; k++)
                    {
                        (lhs[imax][k], lhs[i][k]) = (lhs[i][k], lhs[imax][k]);
                    }
                    for (int k = 0; k < n; k++)
                    {
                        (ip[imax][k], ip[i][k]) = (ip[i][k], ip[imax][k]);
                    }
                }
                for (int j = i + 1; j < n; j++)
                {
                    // This test runs only when a row below i exists. A zero final diagonal is
                    // caught at the start of the backward pass instead.
                    if (lhs[i][i] == 0)
                    {
                        throw new CannotInvertMatrixException("Could not invert matrix while subtracting lower-triangle.");
                    }
                    if (lhs[j][i] != 0.0)
                    {
                        var factor = lhs[j][i] / lhs[i][i];
                        for (int k = i; k < n; k++)
                        {
                            lhs[j][k] -= factor * lhs[i][k];
                        }
                        for (int k = 0; k < n; k++)
                        {
                            ip[j][k] -= factor * ip[i][k];
                        }
                    }
                }
            }
            // Upper triangle elimination
            for (int ip1 = n - 1; ip1 >= 0; ip1--)
            {
                if (lhs[ip1][ip1] == 0)
                {
                    throw new CannotInvertMatrixException("Could not invert matrix after upper-triangle.");
                }
                for (int ip2 = ip1 - 1; ip2 >= 0; ip2--)
                {
                    if (lhs[ip2][ip1] != 0.0)
                    {
                        var factor = lhs[ip2][ip1] / lhs[ip1][ip1];
                        for (int j = 0; j < n; j++)
                        {
                            ip[ip2][j] -= factor * ip[ip1][j];
                        }
                    }
                    lhs[ip2][ip1] = 0;
                }
            }
            // Scale each row by its diagonal to turn the reduced system into the inverse. The
            // backward-pass check has already ruled out a zero divisor.
            for (int i = 0; i < n; i++)
            {
                var d = lhs[i][i];
                for (int j = 0; j < n; j++)
                {
                    ip[i][j] /= d;
                }
            }
            return ip;
        }// public static double[][] Inverse(this double[][] matrix)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Multiple matrices and return scalar results
        //
        // Parameters:
        //   mtrxA:
        //     Left matrix in mutiplication operation
        //
        //   mtrxB:
        //     Right matrix in multiplication operation
        //
        // Returns:
        //     Scalar result matrix
        //
        // Remarks:
        //     Uses the dot product of rows and columns to obtain scalar result of matrix multiplication.  Note matrix multiplication is not commutative.
        //---------------------------------------------------------------------------
        public static double[,] Multiply(this double[,] mtrxA, double[,] mtrxB)
        {
            if (mtrxA.ColumnCount() != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }

            var numRows = mtrxA.RowCount();
            var numCols = mtrxB.ColumnCount();
            var numCommon = mtrxA.ColumnCount();
            // C is freshly allocated, so it holds zeros and the += below acts as a plain
            // assignment. The result is numRows x numCols. For example, a 2x3 times a 3x4 gives a
            // 2x4.
            var C = new double[numRows, numCols];
            for (int i = 0; i < numRows; i++)
            {
                for (int j = 0; j < numCols; j++)
                {
                    var temp = 0.0;
                    // The sum is kept in a local so that each cell of C is written once.
                    for (int k = 0; k < numCommon; k++)
                    {
                        temp += mtrxA[i, k] * mtrxB[k, j];
                    }
                    C[i, j] += temp;
                }
            }
            return C;
        }//public static double [,] Multiply(this double [,] mtrxA, double [,] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Multiple matrices and return scalar results
        //
        // Parameters:
        //   mtrxA:
        //     Left matrix in mutiplication operation
        //
        //   mtrxB:
        //     Right matrix in multiplication operation
        //
        // Returns:
        //     Scalar result matrix
        //
        // Remarks:
        //     Uses the dot product of rows and columns to obtain scalar result of matrix multiplication.  Note matrix multiplication is not commutative.
        //---------------------------------------------------------------------------
        public static double[][] Multiply(this double[][] mtrxA, double[][] mtrxB)
        {
            if (mtrxA.ColumnCount() != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }

            var numRows = mtrxA.RowCount();
            var numCols = mtrxB.ColumnCount();
            var numCommon = mtrxA.ColumnCount();
            // The result is allocated with zeros, so += stores the sum as is. Caching the row aI
            // avoids a second array lookup in the inner loop.
            var C = MatrixExtensions.AllocateMatrix<double>(numRows, numCols);
            for (int i = 0; i < numRows; i++)
            {
                double[] aI = mtrxA[i];
                for (int j = 0; j < numCols; j++)
                {
                    var temp = 0.0;
                    for (int k = 0; k < numCommon; k++)
                    {
                        temp += aI[k] * mtrxB[k][j];
                    }
                    C[i][j] += temp;
                }
            }
            return C;
        }//public static double[][] Multiply(this double[][] mtrxA, double[][] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Multiply matrix by a vector
        //
        // Parameters:
        //   mtrxA:
        //     Matrix left in multiplication
        //
        //   mtrxB:
        //     Vector right in multiplication
        //
        // Returns:
        //     Legacy vector as an array with the result
        //---------------------------------------------------------------------------
        public static double[] Multiply(this double[,] mtrxA, double[] mtrxB)
        {
            if (mtrxA.ColumnCount() != mtrxB.Length)
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }

            var numRows = mtrxA.RowCount();
            var numCols = mtrxA.ColumnCount();
            // The result length equals the row count of mtrxA. For example, a 3x2 matrix times a
            // length-2 vector gives a length-3 vector.
            var C = new double[numRows];
            for (int i = 0; i < numRows; i++)
            {
                var temp = 0.0;
                for (int k = 0; k < numCols; k++)
                {
                    temp += mtrxA[i, k] * mtrxB[k];
                }
                C[i] += temp;
            }
            return C;
        }//public static double[]  Multiply(this double[,] mtrxA, double[]  mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Multiply matrix by a vector
        //
        // Parameters:
        //   mtrxA:
        //     Matrix left in multiplication
        //
        //   mtrxB:
        //     Vector right in multiplication
        //
        // Returns:
        //     Legacy vector as an array with the result
        //---------------------------------------------------------------------------
        public static double[] Multiply(this double[][] mtrxA, double[] mtrxB)
        {
            if (mtrxA.ColumnCount() != mtrxB.Length)
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }

            var numRows = mtrxA.RowCount();
            var numCols = mtrxA.ColumnCount();
            // Each entry is the dot product of row i with mtrxB. The new array starts at zero, so
            // += stores the sum directly.
            var C = new double[numRows];
            for (int i = 0; i < numRows; i++)
            {
                var temp = 0.0;
                double[] aI = mtrxA[i];
                for (int k = 0; k < numCols; k++)
                {
                    temp += aI[k] * mtrxB[k];
                }
                C[i] += temp;
            }
            return C;
        }//public static double[]  Multiply(this double[][] mtrxA, double[]  mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Left multiplication of a vector by a matrix
        //
        // Parameters:
        //   mtrxA:
        //     Single dimensional array (vector representation)
        //
        //   mtrxB:
        //     Matrix in right multiplication context
        //
        // Returns:
        //     Row vector result
        //
        // Remarks:
        //     Example (1x3)*(3x3) = 1x3
        //---------------------------------------------------------------------------
        public static double[] Multiply(this double[] mtrxA, double[,] mtrxB)
        {
            if (mtrxA.Length != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }

            var numCols = mtrxB.ColumnCount();
            var numRows = mtrxB.RowCount();
            // The result has one entry per column of mtrxB. Each C[i] is the sum over j of
            // mtrxA[j] * mtrxB[j, i]. For example, [1,2] times [[1,0],[0,1]] gives [1,2].
            var C = new double[numCols];
            for (int i = 0; i < numCols; i++)
            {
                for (int j = 0; j < numRows; j++)
                {
                    C[i] += mtrxA[j] * mtrxB[j, i];
                }
            }
            return C;
        }//public static double[]  Multiply(this double[]  mtrxA, double[,] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Left multiplication of a vector by a matrix
        //
        // Parameters:
        //   mtrxA:
        //     Single dimensional array (vector representation)
        //
        //   mtrxB:
        //     Matrix in right multiplication context
        //
        // Returns:
        //     Row vector result
        //
        // Remarks:
        //     Example (1x3)*(3x3) = 1x3
        //---------------------------------------------------------------------------
        public static double[] Multiply(this double[] mtrxA, double[][] mtrxB)
        {
            if (mtrxA.Length != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }

            var numCols = mtrxB.ColumnCount();
            var numRows = mtrxB.RowCount();
            // Column-wise accumulation into a zeroed array. The result length is the column count
            // of mtrxB.
            var C = new double[numCols];
            for (int i = 0; i < numCols; i++)
            {
                for (int j = 0; j < numRows; j++)
                {
                    C[i] += mtrxA[j] * mtrxB[j][i];
                }
            }
            return C;
        }//public static double[]  Multiply(this double[]  mtrxA, double[][] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Parallelized multiple matrices and return scalar results
        //
        // Parameters:
        //   mtrxA:
        //     Left matrix in mutiplication operation
        //
        //   mtrxB:
        //     Right matrix in multiplication operation
        //
        //   maxparallelism:
        //     Will allow you to specify the number of threads to use in for the calculation;
        //     -1 (default) places no limit on the degree of parallelism
        //
        // Returns:
        //     Scalar result matrix
        //
        // Remarks:
        //     Uses the dot product of rows and columns to obtain scalar result of matrix multiplication.  Note matrix multiplication is not commutative.
        //---------------------------------------------------------------------------
        public static double[,] PMultiply(this double[,] mtrxA, double[,] mtrxB, int maxparallelism = -1)
        {
            if (mtrxA.ColumnCount() != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            int recordsA = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[,] mtrxOut = new double[recordsA, iNumCols];
            // MaxDegreeOfParallelism of -1 means no limit. A value of 0 or below -1 makes
            // ParallelOptions throw ArgumentOutOfRangeException.
            ParallelOptions options = new ParallelOptions();
            options.MaxDegreeOfParallelism = maxparallelism;
            // The work is split by row. Each iteration writes only to row r of mtrxOut, and the
            // inputs are only read, so the iterations need no locking. The result is the same as
            // Multiply.
            Parallel.For(0, recordsA, options, (int r) =>
            {
                double temp;
                for (int c = 0; c < iNumCols; c++)
                {
                    temp = 0.0;
                    for (int k = 0; k < iNumCommon; k++)
                    {
                        temp += mtrxA[r, k] * mtrxB[k, c];
                    }
                    mtrxOut[r, c] += temp;
                }
            });
            return mtrxOut;
        }//public static double [,] PMultiply(this double [,] mtrxA,double [,] mtrxB,int maxparallelism=-1)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Parallelized multiple matrices and return scalar results
        //
        // Parameters:
        //   mtrxA:
        //     Left matrix in mutiplication operation
        //
        //   mtrxB:
        //     Right matrix in multiplication operation
        //
        //   maxparallelism:
        //     Will allow you to specify the number of threads to use in for the calculation;
        //     -1 (default) places no limit on the degree of parallelism
        //
        // Returns:
        //     Scalar result matrix
        //
        // Remarks:
        //     Uses the dot product of rows and columns to obtain scalar result of matrix multiplication.  Note matrix multiplication is not commutative.
        //---------------------------------------------------------------------------
        public static double[][] PMultiply(this double[][] mtrxA, double[][] mtrxB, int maxparallelism = -1)
        {
            if (mtrxA.ColumnCount() != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            int recordsA = mtrxA.RowCount();
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxA.ColumnCount();
            // The rows of mtrxOut are written by one iteration each, so parallel writes never
            // touch the same row.
            double[][] mtrxOut = MatrixExtensions.AllocateMatrix<double>(recordsA, iNumCols);
            ParallelOptions options = new ParallelOptions();
            // The default of -1 places no cap on the degree of parallelism. 0 is rejected by
            // ParallelOptions.
            options.MaxDegreeOfParallelism = maxparallelism;
            Parallel.For(0, recordsA, options, (int r) =>
            {
                double temp;
                for (int c = 0; c < iNumCols; c++)
                {
                    temp = 0.0;
                    for (int k = 0; k < iNumCommon; k++)
                    {
                        temp += mtrxA[r][k] * mtrxB[k][c];
                    }
                    mtrxOut[r][c] += temp;
                }
            });
            return mtrxOut;
        }//public static double [][] PMultiply(this double [][] mtrxA,double [][] mtrxB,int maxparallelism=-1)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Parallel of Multiply matrix by a vector
        //
        // Parameters:
        //   mtrxA:
        //     Matrix left in multiplication
        //
        //   mtrxB:
        //     Vector right in multiplication
        //
        //   maxparallelism:
        //     Will allow you to specify the number of threads to use in for the calculation;
        //     -1 (default) places no limit on the degree of parallelism
        //
        // Returns:
        //     Legacy vector as an array with the result
        //---------------------------------------------------------------------------
        public static double[] PMultiply(this double[,] mtrxA, double[] mtrxB, int maxparallelism = -1)
        {
            if (mtrxA.ColumnCount() != mtrxB.Length)
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            int recordsA = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();
            var mtrxOut = new double[recordsA];
            ParallelOptions options = new ParallelOptions();
            options.MaxDegreeOfParallelism = maxparallelism;
            // Each iteration owns exactly one element mtrxOut[r], so the += has no concurrent
            // writer.
            Parallel.For(0, recordsA, options, (int r) =>
            {
                var temp = 0.0;
                for (int k = 0; k < iNumCommon; k++)
                {
                    temp += mtrxA[r, k] * mtrxB[k];
                }//for k;
                mtrxOut[r] += temp;
            });
            return mtrxOut;
        }//public static double[] PMultiply(this double[,] mtrxA, double[] mtrxB, int maxparallelism = -1)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Parallel version of Multiply matrix by a vector
        //
        // Parameters:
        //   mtrxA:
        //     Matrix left in multiplication
        //
        //   mtrxB:
        //     Vector right in multiplication
        //
        //   maxparallelism:
        //     Will allow you to specify the number of threads to use in for the calculation;
        //     -1 (default) places no limit on the degree of parallelism
        //
        // Returns:
        //     Legacy vector as an array with the result
        //---------------------------------------------------------------------------
        public static double[] PMultiply(this double[][] mtrxA, double[] mtrxB, int maxparallelism = -1)
        {
            if (mtrxA.ColumnCount() != mtrxB.Length)
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            int recordsA = mtrxA.RowCount();
            int iNumCommon = mtrxA.ColumnCount();
            double[] mtrxOut = new double[recordsA];//column vector
            ParallelOptions options = new ParallelOptions();
            options.MaxDegreeOfParallelism = maxparallelism;
            // The split is by output row, and each iteration writes only its own element of
            // mtrxOut.
            Parallel.For(0, recordsA, options, (int r) =>
            {
                var temp = 0.0;
                for (int k = 0; k < iNumCommon; k++)
                {
                    temp += mtrxA[r][k] * mtrxB[k];
                }//for k;
                mtrxOut[r] += temp;
            });
            return mtrxOut;
        }//public static double[] PMultiply(this double[][] mtrxA, double[] mtrxB, int maxparallelism = -1)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Parallel version of Multiply a vector by a matrix
        //
        // Parameters:
        //   mtrxA:
        //     Single dimensional array (vector representation)
        //
        //   mtrxB:
        //     Matrix in right multiplication context
        //
        //   maxparallelism:
        //     Will allow you to specify the number of threads to use in for the calculation;
        //     -1 (default) places no limit on the degree of parallelism
        //
        // Returns:
        //     Row vector result
        //
        // Remarks:
        //     Example (1x3)*(3x3) = 1x3
        //---------------------------------------------------------------------------
        public static double[] PMultiply(this double[] mtrxA, double[,] mtrxB, int maxparallelism = -1)
        {
            if (mtrxA.Length != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();
            var mtrxOut = new double[iNumCols];
            ParallelOptions options = new ParallelOptions();
            options.MaxDegreeOfParallelism = maxparallelism;
            // The split is by output column. Each iteration accumulates into its own mtrxOut[c],
            // so the += directly on the shared array is never done by two threads at once.
            Parallel.For(0, iNumCols, options, (int c) =>
            {
                for (int r = 0; r < iNumCommon; r++)
                {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r, c];
                }
            });
            return mtrxOut;
        }// public static double[] PMultiply(this double[] mtrxA, double[,] mtrxB, int maxparallelism = -1)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Parallel version of Multiply a vector by a matrix
        //
        // Parameters:
        //   mtrxA:
        //     Single dimensional array (vector representation)
        //
        //   mtrxB:
        //     Matrix in right multiplication context
        //
        //   maxparallelism:
        //     Will allow you to specify the number of threads to use in for the calculation;
        //     -1 (default) places no limit on the degree of parallelism
        //
        // Returns:
        //     Row vector result
        //
        // Remarks:
        //     Example (1x3)*(3x3) = 1x3
        //---------------------------------------------------------------------------
        public static double[] PMultiply(this double[] mtrxA, double[][] mtrxB, int maxparallelism = -1)
        {
            if (mtrxA.Length != mtrxB.RowCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            int iNumCols = mtrxB.ColumnCount();
            int iNumCommon = mtrxB.RowCount();
            var mtrxOut = new double[iNumCols];
            ParallelOptions options = new ParallelOptions();
            options.MaxDegreeOfParallelism = maxparallelism;
            // Each c is handled by a single iteration, so mtrxOut[c] is accumulated by one thread
            // only.
            Parallel.For(0, iNumCols, options, (int c) =>
            {
                for (int r = 0; r < iNumCommon; r++)
                {
                    mtrxOut[c] += mtrxA[r] * mtrxB[r][c];
                }
            });
            return mtrxOut;
        }// public static double[] PMultiply(this double[] mtrxA, double[][] mtrxB, int maxparallelism = -1)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Matrix transpose of the rows and columns
        //
        // Parameters:
        //   mtrx:
        //     Original matrix
        //
        // Returns:
        //     double[,] as the transpose of the input matrix
        //---------------------------------------------------------------------------
        public static double[,] Transpose(this double[,] mtrx)
        {
            // The result swaps the dimensions. A 2x3 input gives a 3x2 output with ret[i, j] =
            // mtrx[j, i].
            int numRows = mtrx.ColumnCount();
            int numCols = mtrx.RowCount();
            var ret = new double[numRows, numCols];
            for (var i = 0; i < numRows; i++)
            {
                for (var j = 0; j < numCols; j++)
                {
                    ret[i, j] = mtrx[j, i];
                }
            }
            return ret;
        }//public static double[,] Transpose(this double[,] mtrx)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Transpose a matrix
        //
        // Parameters:
        //   mtrx:
        //     Matrix by rows (must be n-consistent else unpredictable results)
        //
        // Returns:
        //     The jagged array transpose of the original
        //---------------------------------------------------------------------------
        public static double[][] Transpose(this double[][] mtrx)
        {
            // The column count is taken from the helper, so all rows are expected to have the same
            // length as the one it measures.
            int numRows = mtrx.ColumnCount();
            int numCols = mtrx.RowCount();
            var ret = MatrixExtensions.AllocateMatrix<double>(numRows, numCols);

            for (var i = 0; i < numRows; i++)
            {
                for (var j = 0; j < numCols; j++)
                {
                    ret[i][j] = mtrx[j][i];
                }
            }
            return ret;
        }//public static double[][] Transpose(this double[][] mtrx)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Transpose a single dimensional array into a column matrix
        //
        // Parameters:
        //   mtrx:
        //     Original array
        //
        // Returns:
        //     An jagged array sense the transposition is an nx1
        //
        // Remarks:
        //     It is an nx1 becuase a transposition requires a matrix
        //---------------------------------------------------------------------------
        public static double[][] Transpose(this double[] mtrx)
        {
            // A vector of length n becomes an n x 1 column matrix. For example, [1,2,3] becomes
            // [[1],[2],[3]].
            var ret = MatrixExtensions.AllocateMatrix<double>(mtrx.Length, 1);
            for (int i = 0; i < mtrx.Length; i++)
            {
                ret[i][0] = mtrx[i];
            }

            return ret;
        }//public static double[][] Transpose(this double[] mtrx)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Kronecker of two matrices
        //
        // Parameters:
        //   a:
        //     Matrix a
        //
        //   b:
        //     Matrix b
        //
        // Returns:
        //     Kronecker matrix aXb
        //---------------------------------------------------------------------------
        public static double[,] Kronecker(this double[,] a, double[,] b)
        {
            // The result is (rowsA*rowsB) x (colsA*colsB). For example, a 2x2 with a 2x3 gives a
            // 4x6.
            int numRowsA = a.RowCount(), numColsA = a.ColumnCount();
            int numRowsB = b.RowCount(), numColsB = b.ColumnCount();
            var ret = new double[numRowsA * numRowsB, numColsA * numColsB];

            for (int i = 0; i < numRowsA; i++)
            {
                // k is the output row i*rowsB + j, and n is the output column l*colsB + m. Each
                // block a[i, l]*b sits at block position (i, l). Every output cell is written
                // exactly once, so plain assignment is enough.
                for (int j = 0, k = i * numRowsB; j < numRowsB; j++, k++)
                {
                    for (int l = 0; l < numColsA; l++)
                    {
                        double t1 = a[i, l];
                        for (int m = 0, n = l * numColsB; m < numColsB; m++, n++)
                        {
                            ret[k, n] = t1 * b[j, m];
                        }
                    }
                }
            }
            return ret;
        }//public static double[,] Kronecker(this double[,] a, double[,] b)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Kronecker of two matrices
        //
        // Parameters:
        //   a:
        //     Matrix a
        //
        //   b:
        //     Matrix b
        //
        // Returns:
        //     Kronecker matrix aXb
        //---------------------------------------------------------------------------
        public static double[][] Kronecker(this double[][] a, double[][] b)
        {
            // Same block layout as the rectangular version.
            int numRowsA = a.RowCount(), numColsA = a.ColumnCount();
            int numRowsB = b.RowCount(), numColsB = b.ColumnCount();
            var ret = MatrixExtensions.AllocateMatrix<double>(numRowsA * numRowsB, numColsA * numColsB);
            for (int i = 0; i < numRowsA; i++)
            {
                double[] aI = a[i];
                // k starts at the first output row of block row i and advances by one for
                // each row of b.
                int k = i * numRowsB;
                for (int j = 0; j < numRowsB; j++)
                {
                    double[] bJ = b[j];
                    for (int l = 0; l < numColsA; l++)
                    {
                        double t1 = aI[l];
                        // n starts at the first output column of block column l, which is l times
                        // the column count of b.
                        int m = 0, n = l * numColsB;
                        while (m < numColsB)
                        {
                            ret[k][n] = t1 * bJ[m];
                            m++;
                            n++;
                        }
                    }
                    k++;
                }
            }
            return ret;
        }//public static double[][] Kronecker(this double[][] a, double[][] b)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Kronecker of two matrices
        //
        // Parameters:
        //   a:
        //     Matrix a
        //
        //   b:
        //     Matrix b
        //
        // Returns:
        //     Kronecker matrix aXb
        //---------------------------------------------------------------------------
        public static double[] Kronecker(this double[] a, double[] b)
        {
            // The result has length a.Length * b.Length, and element i*b.Length + j is a[i]*b[j].
            // For example, [1,2] and [3,4] give [3,4,6,8].
            int lengthA = a.Length, lengthB = b.Length;
            var ret = new double[lengthA * lengthB];
            for (int i = 0; i < lengthA; i++)
            {
                double t1 = a[i];
                int j = 0, m = i * lengthB;
                while (j < lengthB)
                {
                    ret[m] += t1 * b[j];
                    j++;
                    m++;
                }
            }
            return ret;
        }//public static double[] Kronecker(this double[] a, double[] b)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Add two matrices
        //
        // Parameters:
        //   mtrxA:
        //     Matrix a in addition
        //
        //   mtrxB:
        //     Matrix b in addition
        //
        // Returns:
        //     Result is mtrxA+mtrxB
        //---------------------------------------------------------------------------
        public static double[,] Add(this double[,] mtrxA, double[,] mtrxB)
        {
            // Both dimensions must match exactly. Otherwise the method throws before anything is
            // allocated.
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            // Clone gives a new array of value-type doubles, so adding into it leaves mtrxA
            // unchanged.
            var result = (double[,])mtrxA.Clone();
            int numRows = result.RowCount();
            int numCols = result.ColumnCount();

            for (int w = 0; w < numRows; w++)
            {
                for (int q = 0; q < numCols; q++)
                {
                    result[w, q] += mtrxB[w, q];
                }
            }
            return result;
        }//public static double[,] Add(this double[,] mtrxA, double[,] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Add two matrices
        //
        // Parameters:
        //   mtrxA:
        //     Matrix a in addition
        //
        //   mtrxB:
        //     Matrix b in addition
        //
        // Returns:
        //     Result is mtrxA+mtrxB
        //---------------------------------------------------------------------------
        public static double[][] Add(this double[][] mtrxA, double[][] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            // The sum is built on a copy of mtrxA, and its rows are then changed in place through
            // resultW.
            var result = mtrxA.Copy();
            int numRows = result.RowCount();
            int numCols = result.ColumnCount();

            for (int w = 0; w < numRows; w++)
            {
                double[] resultW = result[w];
                double[] mtrxBW = mtrxB[w];
                for (int q = 0; q < numCols; q++)
                {
                    resultW[q] += mtrxBW[q];
                }
            }
            return result;
        }//public static double[][] Add(this double[][] mtrxA, double[][] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Dot product of two vectors
        //
        // Parameters:
        //   a:
        //     Vector one
        //
        //   b:
        //     Vector two
        //
        // Returns:
        //     Scalar dot product result
        //---------------------------------------------------------------------------
        public static double Dot(this double[] a, double[] b)
        {
            // Count() here is the LINQ extension over the arrays. Two empty vectors give 0.0.
            if (a.Count() != b.Count())
            {
                throw new System.Exception("The dimensions of the vectors are not compatible");
            }
            int dimension = a.Count();
            double di = 0.0;
            for (int k = 0; k < dimension; k++)
            {
                di += a[k] * b[k];
            }
            return di;
        }//public static double Dot(this double[] a, double[] b)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Subtract mtrxB from mtrxA
        //
        // Parameters:
        //   mtrxA:
        //     Matrix with constants to be subtracted from. Sequence dependent.
        //
        //   mtrxB:
        //     Matrix to be subtracted from mtrxA.  Sequence dependent.
        //
        // Returns:
        //     mtrxA.(+).(-)mtrxB
        //
        // Remarks:
        //     Matrix subtraction is not commutative
        //---------------------------------------------------------------------------
        public static double[,] Subtract(this double[,] mtrxA, double[,] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            // Working on a clone keeps mtrxA unchanged. Element-wise, the result is mtrxA minus
            // mtrxB, in that order.
            var result = (double[,])mtrxA.Clone();
            int numRows = result.RowCount();
            int numCols = result.ColumnCount();
            for (int i = 0; i < numRows; i++)
            {
                for (int j = 0; j < numCols; j++)
                {
                    result[i, j] -= mtrxB[i, j];
                }
            }
            return result;
        }//public static double[,] Subtract(this double[,] mtrxA, double[,] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Subtract mtrxB from mtrxA
        //
        // Parameters:
        //   mtrxA:
        //     Matrix with constants to be subtracted from. Sequence dependent.
        //
        //   mtrxB:
        //     Matrix to be subtracted from mtrxA.  Sequence dependent.
        //
        // Returns:
        //     mtrxA.(+).(-)mtrxB
        //
        // Remarks:
        //     Matrix subtraction is not commutative
        //---------------------------------------------------------------------------
        public static double[][] Subtract(this double[][] mtrxA, double[][] mtrxB)
        {
            if (mtrxA.RowCount() != mtrxB.RowCount() || mtrxA.ColumnCount() != mtrxB.ColumnCount())
            {
                throw new System.Exception("The dimensions of the matrices are not compatible");
            }
            // The difference is written into the copy, not into mtrxA.
            var result = mtrxA.Copy();
            int numRows = result.RowCount();
            int numCols = result.ColumnCount();
            for (int i = 0; i < numRows; i++)
            {
                for (int j = 0; j < numCols; j++)
                {
                    result[i][j] -= mtrxB[i][j];
                }
            }
            return result;
        }//public static double[][] Subtract(this double[][] mtrxA, double[][] mtrxB)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Square root decomposition of a symmetric matrix
        //
        // Parameters:
        //   mtrx:
        //     matrix to be decomposed into lower triangular X and transpose X'
        //
        // Returns:
        //     lower triangular matrix X such that X*X' = mtrx
        //
        // Remarks:
        //     mtrx must be symmetric and possitive definite
        //---------------------------------------------------------------------------
        public static double[,] Cholesky(this double[,] mtrx)
        {
            // This is an outer-product (column-by-column) factorization on a clone, so the input
            // stays intact. Worked example: [[4,2],[2,3]] has i=0 scale 1/2, giving column 0 =
            // [2,1]. Subtracting the outer product leaves [[0,0],[0,2]], so i=1 gives sqrt(2). L =
            // [[2,0],[1,1.414]].
            var Cloned = (double[,])mtrx.Clone();
            int numRows = Cloned.RowCount();
            var Lr = new double[numRows, numRows];
            for (int i = 0; i < numRows; i++)
            {
                double scale = Cloned[i, i];
                // A diagonal of zero or below does not throw. The scale becomes 0, and that whole
                // column of Lr stays zero.
                if (scale > 0.0)
                {
                    scale = 1.0 / Math.Sqrt(scale);
                }
                else
                {
                    scale = 0.0;
                }
                // Only rows k >= i are filled, which keeps Lr lower triangular.
                for (int k = i; k < numRows; k++)
                {
                    Lr[k, i] = Cloned[k, i] * scale;
                }
                // Subtracting the outer product of column i from the whole working matrix zeroes
                // row i and column i. The next diagonal is then the remaining pivot.
                for (int p = 0; p < numRows; p++)
                {
                    double fact = Lr[p, i];
                    for (int j = 0; j < numRows; j++)
                    {
                        Cloned[p, j] -= fact * Lr[j, i];
                    }
                }
            }
            return Lr;
        }//public static double[,] Cholesky(this double[,] mtrx)
         //---------------------------------------------------------------------------

        //
        // Summary:
        //     Square root decomposition of a positive definite symmetric matrix
        //
        // Parameters:
        //   mtrx:
        //     matrix to be decomposed into lower triangular X and transpose X'
        //
        // Returns:
        //     lower triangular matrix X such that X*X' = mtrx
        //
        // Remarks:
        //     mtrx must be symmetric and possitive definite
        //---------------------------------------------------------------------------
        public static double[][] Cholesky(this double[][] mtrx)
        {
            // Same outer-product method on a copy. The input is expected to be square, and numRows
            // is used for both dimensions.
            var Cloned = mtrx.Copy();
            int numRows = Cloned.RowCount();
            var Lr = MatrixExtensions.AllocateMatrix<double>(numRows);

            for (int i = 0; i < numRows; i++)
            {
                double scale = Cloned[i][i];
                // A non-positive pivot gives a zero column in Lr instead of an exception.
                if (scale > 0.0)
                {
                    scale = 1.0 / Math.Sqrt(scale);
                }
                else
                {
                    scale = 0.0;
                }
                for (int k = i; k < numRows; k++)
                {
                    Lr[k][i] = Cloned[k][i] * scale;
                }
                // Removing column i's outer product here is what makes the next iteration see the
                // reduced matrix.
                for (int p = 0; p < numRows; p++)
                {
                    double fact = Lr[p][i];
                    for (int j = 0; j < numRows; j++)
                    {
                        Cloned[p][j] -= fact * Lr[j][i];
                    }
                }
            }
            return Lr;
        }//public static double[][] Cholesky(this double[][] mtrx)
         //---------------------------------------------------------------------------
    }//public static class LinearAlgebra
}
