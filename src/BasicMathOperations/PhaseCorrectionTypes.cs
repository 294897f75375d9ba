using System;

namespace BasicMathOperations
{
    /// <summary>
    /// Type of Phasecorrection defines how the spectrum is corrected. [phscor]
    /// </summary>
    public enum PhaseCorrectionTypes
    {
        /// <summary>
        /// Phase_Power makes PhaseCalculateArray return true at once with PhaseArray left null.
        /// </summary>
        Phase_Mertz = 0,
        Phase_Power,
        Phase_DeHaseth
    }
}
