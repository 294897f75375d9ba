using System;

namespace BasicMathOperations
{
    /// <summary>
    /// Provides methods to calculate the phase of the interferogram. [phscal]
    /// </summary>
    public class PhaseCalculate
    {
        /**********************************************************************/
        /// <summary>
        /// Initializes an instance of the Phase calculation class.
        /// </summary>
        public PhaseCalculate()
        {
        }

        /**********************************************************************/
        /// <summary>
        /// Calculates a phase array for phase correction out of a double array with raw data. [phscc] [ifgapo] [dstoph]
        /// </summary>
        /// <param name="DataArray">Double array with signed raw data</param>
        /// <param name="PhaseArray">Phase information of the raw data</param>
        /// <param name="PhaseLength">Length for correction and calculation of phase</param>
        /// <param name="Log2Size">2**Log2Size = number of real spectral data in SpecArray</param>
        /// <param name="ApodizationType">Apodization function which is used during fourier transformation</param>
        /// <param name="PhaseCorrectType">Defines phase calculation procedure</param>
        /// <param name="PeakLocation">location of the ZPD peak in the double data array</param>
        /// <returns>true if calculation could be performed, false if not</returns>
        public bool PhaseCalculateArray(double[] DataArray, 
                                        out double[] PhaseArray, 
                                        int PhaseLength, 
                                        int Log2Size,
                                        ApodizationTypes ApodizationType,
                                        PhaseCorrectionTypes PhaseCorrectType,
                                        int PeakLocation)
        {
            Apodize apodize;
            FourierTransform fourier;

            double[] TempPhase = null;
            double[] TempData = null;
            
            double piHalf = 0.5 * Math.PI;

            bool bStatus = false;
            PhaseArray = null;

            TempData = new double[PhaseLength];

            // Phase_Power returns true before any size check and leaves PhaseArray null, so
            // callers must not read it in that case.
            if (PhaseCorrectType == PhaseCorrectionTypes.Phase_Power) return true;
      
            /*-- copy ifgamp points centered on peak for phase determination --*/

            int numData = DataArray.GetLength(0);
            int numPhase;       // number of phases
            int maxDatLen;      /* maximum data length [log2 to len] */

            /*-- declare local class variables --*/
            apodize = new Apodize();
            fourier = new FourierTransform();
    
            maxDatLen = 1 << Log2Size;
            // The window must fit both the raw data and the 2**Log2Size transform; otherwise the
            // result is false and PhaseArray stays null.
            if (PhaseLength <= numData && PhaseLength <= maxDatLen)
            {
                int i, startOfPeak;
                
                for (i = 0; i < PhaseLength; i++)
                    TempData[i] = 0;

                // A peak closer than PhaseLength/2 to the start gives false. Example: PhaseLength
                // 256 and PeakLocation 1000 copy indices 872..1127, so the peak lands at
                // TempData[128].
                if (PeakLocation >= PhaseLength / 2)
                {
                    startOfPeak = PeakLocation - PhaseLength / 2;
                    int destptr;
                    int endOfPeak = startOfPeak + PhaseLength -1;
                    for (i = startOfPeak, destptr = 0; i <= endOfPeak; i++, destptr++)
                        TempData[destptr] = DataArray[i];

                    /*-- apodize phase calculation data (zero filled) --*/
                    int numDat;         /* number of data points [zero fill + len] */
                    // Equals the index of the peak inside TempData.
                    numDat = PhaseLength / 2;
                    bStatus = apodize.ApodizeArray(TempData, ApodizationType, false, numDat);
                    if (bStatus)
                        bStatus = fourier.RotateAndFourierTransformArray(TempData, Log2Size, numDat, out PhaseArray);
                    if (bStatus)
                    {
                        /*-- calculate individual phases --*/
                        int halfNFFTAdr = 0;
                        /*-- set offset for sine part of ifg --*/
                        halfNFFTAdr = maxDatLen / 2;    /* imag address of ft data */
                        // Real parts are read from index i and imaginary parts from i +
                        // maxDatLen/2; Log2Size 10 gives 512 phases.
                        numPhase = maxDatLen / 2;
                        TempPhase = new double[numPhase];
                        if (PhaseCorrectType == PhaseCorrectionTypes.Phase_Mertz)
                        {
                            // Atan2 keeps the quadrant, giving phases in -pi..pi.
                            for (i = 0; i < numPhase; i++)
                                TempPhase[i] = Math.Atan2(PhaseArray[halfNFFTAdr + i], PhaseArray[i]);
                        }
                        else if (PhaseCorrectType == PhaseCorrectionTypes.Phase_DeHaseth)
                        {
                            // Atan of the ratio only spans -pi/2..pi/2; a zero real part yields
                            // pi/2 whatever the sign of the imaginary part.
                            for (i = 0; i < numPhase; i++)
                            {
                                TempPhase[i] = piHalf;
                                if (PhaseArray[i] != 0)
                                { TempPhase[i] = Math.Atan(PhaseArray[halfNFFTAdr + i] / PhaseArray[i]); }
                            }
                        }
                        // The returned array has maxDatLen/2 entries and replaces the transform
                        // output.
                        PhaseArray = TempPhase;
                    } /* b status */
                }  /* ifg: ok */
            } /* length check: ok */
            return bStatus;
        }
    }
}
