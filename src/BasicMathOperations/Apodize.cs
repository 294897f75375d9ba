using System;
using System.Linq;

namespace BasicMathOperations
{
    /// <summary>
    /// This class provides the ability to apodize data stored in an array using a variety
    /// of standard apodization functions.
    /// </summary>
    /// <remarks>
    /// When using data from an asymmetric interferogram, the data in the array should be
    /// from the centerburst location to the END of the interferogram, with the centerburst
    /// portion ending up at the start of the data array.
    /// </remarks>
    public class Apodize
    {
        /// <summary>
        /// This method applies the apodization to the data array using the specified method.
        /// </summary>
        /// <param name="DataArray">The array containing the autocorrelogram data.</param>
        /// <param name="ApodizeType">The type of apodization to apply.</param>
        /// <param name="UseBoxcar">Indicates whether to apodize normal, symmetric, 
        /// interferograms by reflecting all the data and adding it back in and dividing
        /// by two. This value is recalculated from the data.</param>
        /// <param name="PeakLocation">Indicates where the interferogram centerburst is
        /// located within the array, or indicates where the data in the array is centered
        /// for symmetric interferograms.</param>
        /// <returns>A boolean indicating success or failure.</returns>
        /// <remarks>
        /// If the non-zero data is not symmetric about the peak location, the boxcar
        /// weighting is applied regardless of "UseBoxcar". The peak location must be at
        /// or to the left of the center of the non-zero data for apodization to occur.
        /// </remarks>
        public bool ApodizeArray(double[] DataArray, ApodizationTypes ApodizeType,
            bool UseBoxcar, int PeakLocation)
        {
            // The returned boolean
            bool Success = false;

            // A loop index
            int Index = 0;

            // Find out how many data points there are counting from the start
            // of the data
            int StartPoint = 0;

            // Find out how many data points there are counting from the end
            // of the data
            int EndPoint = 0;

            // The size of the data array
            int DataLength = 0;

            // The length of the data to use
            int CurrentLength = 0;

            // Check arguments
            if (DataArray == null)
            {
                return Success;
            }

            // Find the length of the array
            DataLength = DataArray.GetLength(0);

            // Start from the peak location
            EndPoint = PeakLocation;

            // Count the points up to the peak location
            for (Index = 0; Index < EndPoint; Index++)
            {
                // StartPoint ends at the first non-zero index before the peak. If everything
                // before the peak is zero, it ends at PeakLocation itself.
                if (DataArray[Index] != 0.0)
                {
                    break;
                }
            }

            // The starting point is the first non-zero point
            StartPoint = Index;

            // Now count the number of points from the end of the data array up
            // to the peak location
            for (Index = DataLength - 1; Index > EndPoint; Index--)
            {
                // Scans back from the end. If every point after the peak is zero, Index stops at
                // PeakLocation, so trailing zeros are left out of the used length.
                if (DataArray[Index] != 0.0)
                {
                    break;
                }
            }

            // The end point is the index
            EndPoint = Index;

            // Find the current used length of the array
            CurrentLength = EndPoint - StartPoint + 1;

            // Find the new peak location in terms of the number of non-zero points
            // in the data array.
            EndPoint = PeakLocation - StartPoint;

            // Check that the peak location is at or to the left of the center of 
            // the current data array
            if (EndPoint == (CurrentLength / 2))
            {
                // Is is already symmetric so disable the boxcar option
                UseBoxcar = false;
            }
            else
            {
                // It needs to be made symmetric
                UseBoxcar = true;
            }
            // Here EndPoint is the peak offset inside the non-zero span, and the caller's
            // UseBoxcar has already been replaced by the symmetry test. Example: 10 non-zero
            // points from index 0 with the peak at 2 give offset 2 against a half length of 5, so
            // boxcar is forced on and apodization goes ahead. A 9-point span peaked at 4 counts as
            // symmetric. An offset past the half returns false and leaves the data untouched.
            if (EndPoint <= (CurrentLength / 2))
            {
                // Everthing is OK to this point
                Success = true;

                // Check if boxcar was requested
                if (UseBoxcar == true)
                {
                    // Boxcar re-weighting runs before the chosen window, so the window multiplies
                    // already re-weighted data. Both steps use the same start, length and peak
                    // offset.
                    Success = DoBoxcar(DataArray, StartPoint, CurrentLength, EndPoint);
                }
                // Apply the selected apodization scheme
                if (Success == true)
                {
                    // Check the apodization type
                    switch (ApodizeType)
                    {
                        // Boxcar alone applies only the re-weighting done above, if there was any.
                        case ApodizationTypes.Boxcar:
                            Success = true;
                            break;

                        case ApodizationTypes.Norton_Beer_Weak:
                            Success = DoNBWeak(DataArray, StartPoint, CurrentLength, 
                                EndPoint);
                            break;

                        case ApodizationTypes.Norton_Beer_Medium:
                            Success = DoNBMedium(DataArray, StartPoint, CurrentLength,
                                EndPoint);
                            break;

                        case ApodizationTypes.Norton_Beer_Strong:
                            Success = DoNBStrong(DataArray, StartPoint, CurrentLength,
                                EndPoint);
                            break;

                        case ApodizationTypes.Triangular:
                            Success = DoTriangular(DataArray, StartPoint, CurrentLength,
                                EndPoint);
                            break;

                        case ApodizationTypes.Cosine:
                            Success = DoCosine(DataArray, StartPoint, CurrentLength,
                                EndPoint);
                            break;

                        case ApodizationTypes.Blackman_Harris:
                            Success = DoBlackmanHarris(DataArray, StartPoint, CurrentLength,
                                EndPoint);
                            break;

                        case ApodizationTypes.HappGenzel:
                        // Any other enum value falls through to Happ-Genzel.
                        default:
                            Success = DoHappGenzel(DataArray, StartPoint, CurrentLength,
                                EndPoint);
                            break;
                    }
                }
            }
            return Success;
        }

        /// <summary>
        /// Ramps the weight linearly from 0 over the first 2*PeakLocation points, then doubles the
        /// rest. Points mirrored about the peak get weights i/p and (2p-i)/p, which sum to 2, so
        /// the two-sided part counts the same as the one-sided tail. Example: peak 2 gives 0, 0.5,
        /// 1, 1.5, then 2.0 onward. With peak 0 the step is infinite, but the ramp loop never runs,
        /// so every point is just doubled.
        /// </summary>
        private bool DoBoxcar(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            bool Success = true;
            int Index = 0;
            int PointsToTaper = 0;
            double Backstep = 0;
            double LeadCount = 0;

            if (DataArray == null)
            {
                return false;
            }
            PointsToTaper = PeakLocation * 2;
            Backstep = 2.0 / PointsToTaper;
            LeadCount = 0;
            for (Index = 0; Index < PointsToTaper; Index++)
            {
                DataArray[StartIndex + Index] *= LeadCount;
                LeadCount += Backstep;
            }
            for (Index = PointsToTaper; Index < NumPoints; Index++)
            {
                DataArray[StartIndex + Index] *= 2.0;
            }
            return Success;
        }

        /// <summary>
        /// Norton-Beer coefficient sets. Each set sums to 1.0 (e.g. 0.384093 - 0.087577 +
        /// 0.703484), so the weight at the peak is exactly 1. Fields left unassigned default to 0.0
        /// and drop those polynomial terms.
        /// </summary>
        private double BN_WEAK0 = 0.384093;
        private double BN_WEAK1 = -0.087577;
        private double BN_WEAK2 = 0.703484;
        private double BN_WEAK3;
        private double BN_WEAK4;
        private double BN_MEDIUM0 = 0.152442;
        private double BN_MEDIUM1 = -0.136176;
        private double BN_MEDIUM2 = 0.983734;
        private double BN_MEDIUM3;
        private double BN_MEDIUM4;
        private double BN_STRONG0 = 0.045335;
        private double BN_STRONG1;
        private double BN_STRONG2 = 0.554883;
        private double BN_STRONG3;
        private double BN_STRONG4 = 0.399782;

        private bool DoNBWeak(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            return DoNortonBeer(DataArray, StartIndex, NumPoints, PeakLocation, 
                BN_WEAK0, BN_WEAK1, BN_WEAK2, BN_WEAK3, BN_WEAK4);
        }

        private bool DoNBMedium(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            return DoNortonBeer(DataArray, StartIndex, NumPoints, PeakLocation,
                BN_MEDIUM0, BN_MEDIUM1, BN_MEDIUM2, BN_MEDIUM3, BN_MEDIUM4);
        }

        private bool DoNBStrong(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            return DoNortonBeer(DataArray, StartIndex, NumPoints, PeakLocation,
                BN_STRONG0, BN_STRONG1, BN_STRONG2, BN_STRONG3, BN_STRONG4);
        }

        /// <summary>
        /// The weight is a polynomial in u = 1 - x², where x is the distance from the peak divided
        /// by W = NumPoints - PeakLocation. The right side runs from x = (W-1)/W at the last point
        /// down to 0 at the peak. The left side mirrors it, starting at 1/W. A negative
        /// PeakLocation leaves the data untouched but still returns true.
        /// </summary>
        private bool DoNortonBeer(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation, double Coef0, double Coef1, double Coef2,
            double Coef3, double Coef4)
        {
            if (DataArray == null)
            {
                return false;
            }
            if (PeakLocation >= 0)
            {
                int Index = 0;
                int WholeLength = NumPoints - PeakLocation;
                double InvWholeLength = 1.0 / WholeLength;
                double FX = 0.0;
                double LastX = WholeLength - 1;
                double BN_x = 0.0;

                FX = InvWholeLength;
                for (Index = NumPoints - 1; Index >= PeakLocation; Index--)
                {
                    BN_x = InvWholeLength * LastX;
                    BN_x = 1.0 - (BN_x * BN_x);
                    // Horner form of Coef0 + Coef1*u + Coef2*u^2 + Coef3*u^3 + Coef4*u^4.
                    FX = Coef0 + BN_x * (Coef1 + BN_x * (Coef2 + BN_x * (Coef3 +
                                BN_x * Coef4)));
                    DataArray[StartIndex + Index] *= FX;
                    LastX--;
                }
                // The loop runs W times and leaves LastX at -1. This brings it back to 0 (the
                // peak), so the pre-increment below starts the left side at 1/W.
                LastX++;
                for (Index = PeakLocation - 1; Index >= 0; Index--)
                {
                    LastX++;
                    BN_x = InvWholeLength * LastX;
                    BN_x = 1.0 - (BN_x * BN_x);
                    FX = Coef0 + BN_x * (Coef1 + BN_x * (Coef2 + BN_x * (Coef3 +
                                BN_x * Coef4)));
                    DataArray[StartIndex + Index] *= FX;
                }
            }
            return true;
        }

        /// <summary>
        /// Linear ramp: 1/W at the last point, rising to 1 at the peak, then falling again to the
        /// left. Example with W = 4: the right side from the end is 0.25, 0.5, 0.75, 1.0, and the
        /// left side is 0.75, 0.5, and so on.
        /// </summary>
        private bool DoTriangular(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            if (DataArray == null)
            {
                return false;
            }
            if (PeakLocation >= 0)
            {
                int Index = 0;
                int WholeLength = NumPoints - PeakLocation;
                double BackStep = 1.0 / WholeLength;
                double Value = BackStep;

                for (Index = NumPoints - 1; Index >= PeakLocation; Index--)
                {
                    DataArray[StartIndex + Index] *= Value;
                    Value += BackStep;
                }
                // The loop overshoots to (W+1)/W. Stepping back once makes the pre-decrement below
                // give (W-1)/W for the first point left of the peak.
                Value -= BackStep;

                for (Index = PeakLocation - 1; Index >= 0; Index--)
                {
                    Value -= BackStep;
                    DataArray[StartIndex + Index] *= Value;
                }
            }
            return true;
        }

        /// <summary>
        /// The angle goes from -π/2 + π/(2W) at the last point to exactly 0 at the peak, then turns
        /// positive to the left, so the cosine window is symmetric about the peak. WholeLength 0
        /// returns false and leaves the data untouched.
        /// </summary>
        private bool DoCosine(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            bool Success = false;

            if (DataArray == null)
            {
                return false;
            }
            int Index;
            int WholeLength = NumPoints - PeakLocation;
            if (WholeLength != 0)
            {
                double BackStep = (Math.PI / 2.0) / WholeLength;
                double StartPos = -(Math.PI / 2.0) + BackStep;

                for (Index = NumPoints - 1; Index >= 0; Index--)
                {
                    DataArray[StartIndex + Index] *= Math.Cos(StartPos);
                    StartPos += BackStep;
                }
                Success = true;
            }
            return Success;
        }

        private bool DoBlackmanHarris(double[] DataArray, int StartIndex, int NumPoints,
            int PeakLocation)
        {
            bool Success = false;

            if (DataArray == null)
            {
                return Success;
            }
            int Index;
            int WholeLength = NumPoints - PeakLocation;
            if (WholeLength != 0)
            {
                double BackStep1 = Math.PI / WholeLength;
                double BackStep2 = 2.0 * BackStep1;
                double BackStep3 = 3.0 * BackStep1;
                double StartPos1 = (-Math.PI) + BackStep1;
                double StartPos2 = (-2.0 * Math.PI) + BackStep2;
                double StartPos3 = (-3.0 * Math.PI) + BackStep3;

                for (Index = NumPoints - 1; Index >= 0; Index--)
                {
                    // All three angles reach 0 at the peak, where the weight is 0.35875 + 0.48829
                    // + 0.14128 + 0.01168 = 1.0. Near the far end the cosines approach -1, 1, -1,
                    // giving about 0.00006. Because cos(a - π) = -cos a, the plus signs on these
                    // π-shifted angles act as alternating signs on unshifted ones.
                    DataArray[StartIndex + Index] *= 0.35875 +
                        0.48829 * Math.Cos(StartPos1) +
                        0.14128 * Math.Cos(StartPos2) +
                        0.01168 * Math.Cos(StartPos3);
                    StartPos1 += BackStep1;
                    StartPos2 += BackStep2;
                    StartPos3 += BackStep3;
                }
                Success = true;
            }
            return Success;
        }

        /// <summary>
        /// Weight is 0.54 + 0.46*cos, with the angle going from -π + π/W at the last point to 0 at
        /// the peak. That gives 1.0 at the peak and about 0.08 at the far end. Unlike Cosine and
        /// Blackman-Harris, WholeLength 0 returns true here.
        /// </summary>
        private bool DoHappGenzel(double[] DataArray, int StartIndex, int NumPoints, 
            int PeakLocation)
        {
            bool Success = true;
            int Index = 0;
            int WholeLength = 0;
            double BackStep = 0;
            double StartPos = 0;

            if (DataArray == null)
            {
                return false;
            }
            WholeLength = NumPoints - PeakLocation;
            if (WholeLength != 0)
            {
                BackStep = Math.PI / WholeLength;
                StartPos = (-Math.PI) + BackStep;
                for (Index = NumPoints - 1; Index >= 0; Index--)
                {
                    DataArray[StartIndex + Index] *= 0.54 + 0.46 * Math.Cos(StartPos);
                    StartPos += BackStep;
                }
                Success = true;
            }
            return Success;
        }
    }
}
