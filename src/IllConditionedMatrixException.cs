/*
 * Parameterless exception whose message is always fixed to the ill-conditioned matrix text.
 */
using System;

namespace BRASATEC.Analysis.Mathematics
{
    public class IllConditionedMatrixException : Exception
    {
        public IllConditionedMatrixException() : base("The matrix is ill-conditioned")
        {
        }
    }
}
