using System;

namespace BasicMathOperations
{
    /// <summary>
    /// Class for phase correction and calculation. [phscor]
    /// </summary>
    public class PhaseCorrect
    {
        /**********************************************************************/
        /// <summary>
        /// Initializes an instance of the phase correction class.
        /// </summary>
        public PhaseCorrect()
        {
        }

        /**********************************************************************/
        /// <summary>
        /// Corrects an array consisting of a spectrum with phase information. [phscm] [phscmi] [phscp]
        /// </summary>
        /// <param name="DataArray">contains the raw data</param>
        /// <param name="PhaseArray">contains the ZPD phase</param>
        /// <param name="PhaseCorrectType">defines the calculation method</param>
        /// <param name="ResultArray">new double array for the result</param>
        /// <returns>true if calculation could be performed; false </returns>
        public bool PhaseCorrectArray(double[] DataArray, 
                                      double[] PhaseArray, 
                                      PhaseCorrectionTypes PhaseCorrectType,
                                      out double[] ResultArray)
        {
            bool bStatus = true;

            int dataLength = 0;
            int numPhase = 0;
            int i, j;

            int realAddr = 0;
            int imagAddr = 0;

            /* get data and set local variables */
            dataLength = DataArray.GetLength(0); /* data length in double variable of spec array  */
            if (PhaseCorrectType != PhaseCorrectionTypes.Phase_Power)
            { 
                numPhase = PhaseArray.GetLength(0); /* length of the phase fiile */
            }
            // DataArray holds the real parts in its first half and the imaginary parts in its
            // second half, so the imaginary partner of index k is at imagAddr + k. With dataLength
            // 8, the real parts are at 0..3 and the imaginary parts at 4..7.
            imagAddr = dataLength / 2;
            switch (PhaseCorrectType)
            {
                // PhaseArray is never read in this case, so it may be null here. The magnitude
                // overwrites the first half of the caller's DataArray in place.
                case PhaseCorrectionTypes.Phase_Power:
                    /*-- calculate power spectrum --*/
                    for (i = 0; i < dataLength / 2; i++)
                        DataArray[i] = Math.Sqrt(DataArray[i] * DataArray[i] + DataArray[imagAddr + i] * DataArray[imagAddr + i]);

                    break;
                default:
                    int innerLoop = 0;
                    double interpolPhase = 0;

                    // Each phase value covers innerLoop consecutive points. For example, 1024
                    // complex points and 64 phases give 16. Integer division means any points past
                    // numPhase * innerLoop keep their raw real value.
                    innerLoop = (dataLength / 2) / numPhase;        // inner loop number N

                    /*-- multiply the real and imaginary parts --*/
                    /*-- by the cos and sin given by the phase  --*/
                    for (i = 0; i < (numPhase - 1); i++)
                    {
                        double deltaPhase;   // delta phase for interpolation

                        deltaPhase = PhaseArray[i + 1] - PhaseArray[i];
                        // Wrapping the difference into [-π, π] makes the interpolation take the
                        // short way across a 2π jump. For example, 3.0 followed by -3.0 gives -6.0
                        // + 2π ≈ 0.28 rather than -6.0.
                        if (deltaPhase > Math.PI) deltaPhase -= 2.0 * Math.PI;
                        if (deltaPhase < -Math.PI) deltaPhase += 2.0 * Math.PI;
                        deltaPhase /= innerLoop; // delta phase = (Phase_2 - Phase_1) / N

                        interpolPhase = PhaseArray[i];
                        for (j = 0; j < innerLoop; j++)
                        {
                            // Only the real half is rewritten, as Re·cos φ + Im·sin φ. The
                            // imaginary half keeps its input values.
                            DataArray[realAddr] = DataArray[realAddr] * Math.Cos(interpolPhase)
                                                + DataArray[imagAddr + realAddr] * Math.Sin(interpolPhase);
                            interpolPhase += deltaPhase;
                            realAddr++;
                        }
                    }
                    // treatment for last element
                    for (j = 0; j < innerLoop; j++)
                    {
                        DataArray[realAddr] = DataArray[realAddr] * Math.Cos(PhaseArray[i])
                                            + DataArray[imagAddr + realAddr] * Math.Sin(PhaseArray[i]);
                        realAddr++;
                    }
                    break;
            } /* switch */
            
            /*-- copy the real parts to the result --*/
            ResultArray = new double [dataLength/2];
            for (i = 0; i < (dataLength / 2); i++)
            {
                ResultArray[i] = DataArray[i];
            }

            // bStatus is never cleared, so this always returns true.
            return bStatus;
        }
    }
}
