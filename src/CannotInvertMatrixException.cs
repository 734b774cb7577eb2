/*
 * Exception carrying a caller-supplied message, with no other added state.
 */
using System;

namespace BRASATEC.Analysis.Mathematics
{
    public class CannotInvertMatrixException : Exception
    {
        public CannotInvertMatrixException(string message) : base(message)
        {
        }
    }
}
