/*
 * Stores a matrix as a dictionary keyed by (row, column) that holds nonzero cells as floats, with
 * the dimensions kept separately. The dense-array constructor skips zeros and the indexer setter
 * removes them, so an absent key reads back as 0. ToDense and Clone copy just the stored entries.
 */
using BRASATEC.Extensions.Core;
using System;
using System.Collections.Generic;

namespace BRASATEC.Analysis.Mathematics
{
    public class SparseFloatMatrix
    {
        /// <summary>
        /// The Values property returns this same dictionary, so edits made through it change the
        /// matrix.
        /// </summary>
        private readonly Dictionary<(int, int), float> _values = new();

        public SparseFloatMatrix()
        {
        }

        public SparseFloatMatrix(int rows, int columns)
        {
            RowCount = rows;
            ColumnCount = columns;
        }

        public SparseFloatMatrix(double[][] dense)
        {
            RowCount = dense.RowCount();
            ColumnCount = dense.ColumnCount();
            for (int i = 0; i < RowCount; ++i)
            {
                for (int j = 0; j < ColumnCount; ++j)
                {
                    if (dense[i][j] != 0)
                    {
                        // Doubles are narrowed to single precision, so 0.1 reads back as about
                        // 0.100000001.
                        _values[new(i, j)] = Convert.ToSingle(dense[i][j]);
                    }
                }
            }
        }

        public int RowCount { get; set; }

        public int ColumnCount { get; set; }

        public IDictionary<(int, int), float> Values => _values;

        public double this[int x, int y]
        {
            get
            {
                if (_values.TryGetValue((x, y), out float val))
                {
                    return val;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Assigning 0 removes the key rather than storing a zero entry, so reads still
                // give 0.
                if (value != 0)
                {
                    _values[(x, y)] = Convert.ToSingle(value);
                }
                else
                {
                    _values.Remove((x, y));
                }
            }
        }

        public double[][] ToDense()
        {
            var result = MatrixExtensions.AllocateMatrix<double>(RowCount, ColumnCount);
            foreach (var kvp in _values)
            {
                result[kvp.Key.Item1][kvp.Key.Item2] = kvp.Value;
            }

            return result;
        }

        public SparseFloatMatrix Clone()
        {
            var clone = new SparseFloatMatrix(RowCount, ColumnCount);
            foreach (var kvp in _values)
            {
                // Keys come from a dictionary, so Add never hits a duplicate.
                clone._values.Add((kvp.Key.Item1, kvp.Key.Item2), kvp.Value);
            }

            return clone;
        }
    }
}
