/*
 * Keeps a vector as a dictionary from index to float that holds nonzero elements, with Length
 * stored on its own. Zeros are skipped when building from a dense array and removed when set
 * through the indexer, so missing indices read as 0. ToDense and Clone copy only the stored
 * entries, and Values hands out the live dictionary.
 */
using BRASATEC.Extensions.Core;
using System;
using System.Collections.Generic;

namespace BRASATEC.Analysis.Mathematics
{
    public class SparseFloatVector
    {
        private readonly Dictionary<int, float> _values = new();

        public SparseFloatVector()
        {
        }

        public SparseFloatVector(int length)
        {
            Length = length;
        }

        public SparseFloatVector(double[] dense)
        {
            Length = dense.Length;
            for (int i = 0; i < Length; ++i)
            {
                if (dense[i] != 0)
                {
                    // Stored as a float, so a double such as 0.1 comes back as about 0.100000001.
                    _values[i] = Convert.ToSingle(dense[i]);
                }
            }
        }

        public int Length { get; set; }

        public IDictionary<int, float> Values => _values;

        public double this[int x]
        {
            get
            {
                if (_values.TryGetValue(x, out float val))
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
                if (value != 0)
                {
                    _values[x] = Convert.ToSingle(value);
                }
                else
                {
                    _values.Remove(x);
                }
            }
        }

        public double[] ToDense()
        {
            var result = new double[Length];
            foreach (var kvp in _values)
            {
                result[kvp.Key] = kvp.Value;
            }

            return result;
        }

        public SparseFloatVector Clone()
        {
            var clone = new SparseFloatVector(Length);
            foreach (var kvp in _values)
            {
                // Keys are copied from a dictionary, so Add never meets a duplicate.
                clone._values.Add(kvp.Key, kvp.Value);
            }

            return clone;
        }
    }
}
