using System;
using System.Collections.Generic;
using System.Linq;
using NorleriaUtilities;

namespace BasicMathOperations
{
    /**********************************************************************/
    /// <summary>
    /// Class find peaks and interpolate peaks
    /// </summary>
    public class PeakLocation
    {
        /// <summary>
        /// Finds all peaks in a given range of a data array and fills a list
        /// with PeakData objects. [lfpklo]
        /// </summary>
        /// <param name="DataArray">double array with the data</param>
        /// <param name="StartIndex">first index which is considered (included)</param>
        /// <param name="EndIndex">last index to consider (included)</param>
        /// <param name="Threshold">min difference between pos and neg data to get a peak</param>
        /// <param name="Sensitivity">peak width for finding the peak</param>
        /// <param name="PeaksUp">true = look for peaks upwards, false = look for peaks downwards</param>
        /// <param name="PeakList">List with PeakData for all peaks found; empty list if no peaks were found</param>
        /// <returns>true if calculation could be done</returns>
        public static bool FindPeaks(double[] DataArray, 
                                     int StartIndex, 
                                     int EndIndex, 
                                     double Threshold, 
                                     double Sensitivity, 
                                     bool PeaksUp, 
                                     out List<PeakData> PeakList)
        {
            // Invalid or equal indices return false with an empty list instead of throwing.
            bool bStatus = true;
            PeakList = new List<PeakData>();   

            // index out of range
            if (StartIndex < 0 || StartIndex >= DataArray.GetLength(0)) bStatus = false; 
            if (EndIndex < 0   || EndIndex   >= DataArray.GetLength(0)) bStatus = false; 
            if (EndIndex == StartIndex) bStatus = false;

            // For dips, Threshold is negated and then compared with the height FindPeak reports,
            // which for dips is the negated data value.
            if (bStatus)
            {
                // start peak finding loop
                if (!PeaksUp) Threshold = -Threshold;  // look for downwards peaks by changing peak height to negative
                
                // A reversed range is accepted and swapped.
                if (StartIndex > EndIndex) // changing indices if start is larger then end
                {
                    int swapInt = StartIndex; 
                    StartIndex = EndIndex;
                    EndIndex = swapInt;
                }

                // find all the peaks
                int actualStartIndex = StartIndex;       // while looking for peaks, the startindex moves
                int findPeaksWidth   = 0;                // number of points to consider while looking for peak
                int foundPeakLoc     = 0;                // index where the peak is found
                int foundStart       = 0;                // index where the peak start
                int foundEnd         = 0;                // index where the peak end
                double foundPeakHeight = 0;              // the actual value of the peak height

                // Each search covers the rest of the range from actualStartIndex, so BaseIndex +
                // NumPoints never goes past EndIndex + 1.
                while (actualStartIndex <= EndIndex)
                {
                    // number of points to consider
                    findPeaksWidth = EndIndex - actualStartIndex + 1; 
                    if (FindPeak(DataArray, actualStartIndex, PeaksUp, Sensitivity, findPeaksWidth, 
                                 out foundPeakLoc, out foundStart, out foundEnd, out foundPeakHeight))
                    {
                        // Peaks at or below Threshold are not listed, but the search still moves
                        // on to their end index.
                        if (foundPeakHeight > Threshold)
                        {
                            // add to list but check first, if the peak is already found
                            bool bAddToList = true;
                            // The next search starts on the previous peak's end index, so a
                            // location can be reported twice. Duplicates are matched by index.
                            foreach (PeakData p in PeakList)
                            {
                                if (p.PeakLocation == foundPeakLoc)
                                {
                                    bAddToList = false;
                                    break;
                                }
                            }

                            if (bAddToList)
                            {
                                PeakData aPeak = new PeakData();
                                aPeak.PeakHeight = foundPeakHeight;
                                aPeak.PeakLocation = foundPeakLoc;
                                aPeak.RealPeakHeight = foundPeakHeight;
                                aPeak.RealPeakLocation = foundPeakLoc;
                                PeakList.Add(aPeak);
                            }
                        }
                        actualStartIndex = foundEnd;    // actual startpoint is now found peak end
                    }
                    else
                    {
                        // No peak in the remaining points: this sets actualStartIndex to EndIndex
                        // + 1 and ends the loop.
                        actualStartIndex += findPeaksWidth; // jump to next range
                    }
                }

                // inverting peak height if looking for downwards peaks
                // and interpolate peak
                for (int i=0; i<PeakList.Count; i++)
                {
                    // Restores the data sign for dips, since FindPeak measured negated values.
                    if (!PeaksUp) PeakList[i].PeakHeight *= -1.0f;
                    // RealPeak* keep the integer index and the unfitted height. InterpolatePeak
                    // then overwrites PeakLocation and PeakHeight through the ref arguments; if
                    // the fit is rejected they become the index and the raw data value.
                    PeakList[i].RealPeakLocation = PeakList[i].PeakLocation;
                    PeakList[i].RealPeakHeight = PeakList[i].PeakHeight;
                    int tempPeakInd = (int)PeakList[i].PeakLocation;
                    // Three points fit a parabola through the peak and its two neighbours. Peaks
                    // on the first or last array index keep their integer values.
                    InterpolatePeak(DataArray, tempPeakInd, PeaksUp, 3,
                                    ref PeakList[i].PeakLocation, ref PeakList[i].PeakHeight);

                }
            } // status ok

            return bStatus;
        } /* FindPeaks() */

        /**********************************************************************/
        /// <summary>
        /// Searches for a peak in a given number of points and gives back the index of the peak. [lfpk]
        /// </summary>
        /// <param name="DataArray">data array in which the peak should be found</param>
        /// <param name="BaseIndex">from where array the points should be read</param>
        /// <param name="PeaksUp">true if searching for a peak; false if searching for a dip</param>
        /// <param name="Sensitivity">In the FindPeaks the minimum peak width to find (type is not important!)</param>
        /// <param name="NumPoints">number of points considered for finding the peak</param>
        /// <param name="PeakLoc">out parameter: index of the highest value</param>
        /// <param name="PeakStart">out parameter: index where the peak start</param>
        /// <param name="PeakEnd">out parameter: index where the peak end</param>
        /// <param name="PeakHeight">out parameter: value of the data at peak position</param>
        /// <returns>true if calculation could be done, otherwise false</returns>
        public static bool FindPeak(double[] DataArray, 
                                    int BaseIndex, 
                                    bool PeaksUp, 
                                    double Sensitivity, 
                                    int NumPoints, 
                                    out int PeakLoc, 
                                    out int PeakStart, 
                                    out int PeakEnd, 
                                    out double PeakHeight)
        {
            bool bFoundPeak = false;                // peak found flag
            bool bFoundEnd = false;                  // flag to indicate that the found peak goes down on the end side
            // Despite the names, minValue tracks the running maximum and maxValue the running
            // minimum of DataValue. Dips are negated, so one logic serves both directions.
            double maxValue = double.MaxValue;       // maximum data value in the actual range
            double minValue = double.MinValue;       // minimum data value in the actual range
            double DataValue = 0;       // actual value of the data

            int startIndex = 0;         // startindex of the peak
            int endIndex = 0;           // end index of the peak
            int tempEnd = 0;            // end index if in the end part more then 2 points have same value (equal region)
            int helpInd1 = 0;           // helpvariable for index
            int helpInd2 = 0;           // helpvariable for index

            PeakLoc = 0;
            PeakStart = 0;
            PeakEnd = 0;
            PeakHeight = 0;

            // Precondition: BaseIndex >= 0 and BaseIndex + NumPoints <= DataArray.Length.
            if (NumPoints <= 0) return false;

            startIndex = BaseIndex;                  // set the start index to the  first point to consider
            endIndex = BaseIndex + NumPoints - 1;    // set the end index to the last point to consider

            /******************************/
            // find the start of a peak and its end
            for (int i=0; i<NumPoints && !bFoundEnd ; i++)
            {
                // A rise of more than Sensitivity above the lowest value marks the start, and a
                // later fall of more than Sensitivity below the highest marks the end. With
                // Sensitivity 1 and data 0, 2, 3, 1, the start is index 1 and the end is index 3.
                if (!PeaksUp) // looking for dip (negative peak)
                    DataValue = -DataArray[i + BaseIndex];
                else
                    DataValue = DataArray[i + BaseIndex];

                if (!NorleriaUtilities.BasicMathTools.IsNaN(DataValue))
                {
                    if (DataValue > minValue) // for dip maximum is for example 0 and minimum is -5
                    {
                        minValue = DataValue;        // record new maximum (or mimimum if looking for dip!) 
                        if (bFoundPeak) maxValue = minValue; // minimum value is now found value
                    }
                    
                    if (DataValue < maxValue) // for dip minimum is -5 for example
                    {
                        maxValue = DataValue;       // record new minimum (or maximum if looking for dip!)
                        if (!bFoundPeak) minValue = maxValue;
                    }

                    if (Math.Abs(minValue - maxValue) > Sensitivity)  // did the peak turn at least 'Sensitivity'
                    {
                        if (bFoundPeak) // found end
                        {
                            bFoundEnd = true;
                            endIndex = i + BaseIndex;    // set new index
                        }
                        else
                        {
                            // start of peak
                            startIndex = i + BaseIndex;
                            // Resetting maxValue measures the fall only from values after the
                            // start.
                            maxValue = double.MaxValue;
                            bFoundPeak = true;
                        }
                    }
                }

            } // for all points considered

            // The forward end only limits where the backward pass begins; if no end was found,
            // that pass starts at the last point.
            if (bFoundEnd)
                tempEnd = endIndex;     // if peak was found, the right position of the peak should be beginning with this point
            else
                tempEnd = BaseIndex + NumPoints - 1;   // if no peak found just go on


            if (tempEnd < 0) tempEnd = 0;

            /******************/
            // the right peak position of asymmetric peaks equal distrubution on both sides,
            // therefore both sides are checked with the consideration

            // find correct peak end
            minValue = double.MinValue;
            helpInd1 = 0;
            helpInd2 = tempEnd;

            int correctBasePoint = 0;       // helpvariable to find the real start of the peak
            bool bAltFound = false;          // flag if peak is also found at the other side (if more then sensitivity)
            bFoundPeak = false;
            bFoundEnd = false;

            // The backward pass applies the same rule from tempEnd. It alone decides success: if
            // it finds no second turn, false is returned even when the forward pass found an end.
            for (int i=tempEnd; i>=BaseIndex; i--)
            {
                if (!PeaksUp) // looking for dip (negative peak)
                    DataValue = -DataArray[i];
                else
                    DataValue = DataArray[i];

                if (!NorleriaUtilities.BasicMathTools.IsNaN(DataValue))
                {
                    if (DataValue > minValue) // for dip maximum maximum is for example 0 and minimum is -5
                    {
                        minValue = DataValue;        // record new maximum (or mimimum if looking for dip!) 
                        if (bFoundPeak) maxValue = minValue; // minimum value is now found value
                    }

                    if (DataValue < maxValue) // for dip minimum is -5 for example
                    {
                        maxValue = DataValue;       // record new minimum (or maximum if looking for dip!)
                        if (!bFoundPeak) minValue = maxValue;
                    }


                    if (Math.Abs(minValue - maxValue) > Sensitivity)  // did peak turn at least 'Sensitivity'
                    {
                        if (bFoundPeak)
                        {
                            bAltFound = true;
                            // There is no break, so helpInd1 keeps moving left while the fall
                            // stays beyond Sensitivity and ends on the leftmost such index.
                            helpInd1 = i;
                        }
                        else
                        {
                            // start of peak
                            helpInd2 = i;
                            maxValue = double.MaxValue;
                            bFoundPeak = true;
                        }
                    }
                }
            } // for all points

            if (bAltFound)
            {
                bFoundEnd = true;

                startIndex = helpInd1;
                endIndex = helpInd2;
            }

            
            /****************************/
            // get the real peakindex of equal region
            if (bFoundEnd) // now find the peakstart
            {
                int helpNum;
                // The swap keeps the scan below ascending whichever order the indices arrive in.
                if (startIndex > endIndex)
                {
                    helpNum = startIndex;
                    startIndex = endIndex;
                    endIndex = helpNum;
                }
                bFoundPeak = false;
                helpInd1 = endIndex; // stop
                helpInd2 = startIndex; // start
                correctBasePoint = startIndex;

                minValue = double.MinValue;
                // Strict > keeps the first index of a flat top as PeakLoc. PeakStart and PeakEnd
                // become the first and last samples in the range not rejected by IsNaN.
                for (int i = startIndex; i <= endIndex; i++) // search for first maximum (or minimum)
                {
                    if (!PeaksUp) // looking for dip (negative peak)
                    { DataValue = -DataArray[i]; }
                    else
                    { DataValue = DataArray[i]; }

                    if (!NorleriaUtilities.BasicMathTools.IsNaN(DataValue))
                    {
                        helpInd1 = i; // last position must > first part

                        if (!bFoundPeak) // first point also registered, if different from nan
                        {
                            bFoundPeak = true;
                            correctBasePoint = i;
                        }

                        if (DataValue > minValue)
                        {
                            helpInd2 = i;
                            minValue = DataValue;
                        }
                    }

                } // for all points
                
                PeakLoc = helpInd2;
                PeakStart = correctBasePoint;
                PeakEnd = helpInd1;
                // For dips this is the negated data value.
                PeakHeight = minValue;
            }

            return bFoundEnd;

        } // FindPeak()

        /**********************************************************************/
        /// <summary>
        /// Interpolates a peak position especially important if peak is not centered inside of a window
        /// taken e.g. for SUM or CPA algorithms [lfpki]
        /// </summary>
        /// <param name="DataArray">array with data with which the peak is found</param>
        /// <param name="PeakIndex">index of the peak</param>
        /// <param name="PeaksUp">if we look for a negative peak, then false, true if it is positivie peak</param>
        /// <param name="CurvePts">points which are considered to get a polynomial fit</param>
        /// <param name="PkLoc">value of the peak location with floating point value</param>
        /// <param name="PkHeight">value of the peak height</param>
        /// <returns>true if calculation could be performed</returns>
        public static bool InterpolatePeak(double[] DataArray, 
                                           int PeakIndex, 
                                           bool PeaksUp, 
                                           int CurvePts, 
                                           ref double PkLoc, 
                                           ref double PkHeight)
        {
            bool bStatus = false; // status of the called functions

            int helpind =0;
            double helpxval;
            double[] xval = new double[CurvePts];
            double[] yval = new double[CurvePts];

            if (DataArray == null || xval == null || yval == null)
                return bStatus;

            // These integer-position values are returned whenever the fit is skipped or rejected.
            PkLoc = PeakIndex;   // always an integer value out
            PkHeight = DataArray[PeakIndex];

            // first check, if the peak is to far on the right or left side
            // if yes, then don't do anything
            int diffPtsHalf = (CurvePts - 1) / 2;
            // The window needs diffPtsHalf points on each side. CurvePts 3 gives offsets -1, 0, 1,
            // so the first and last index are never fitted.
            if (PeakIndex >= diffPtsHalf && PeakIndex + diffPtsHalf < DataArray.GetLength(0))
            {
                helpind = PeakIndex - diffPtsHalf;
                int helpind2 = 0;
                // x is relative to PeakIndex, so the vertex offset adds directly to the index.
                helpxval = -diffPtsHalf;

                while (helpind2 < CurvePts)
                {
                    xval[helpind2] = helpxval;
                    yval[helpind2] = DataArray[helpind];

                    helpind++;
                    helpind2++;
                    helpxval++;
                }

                double[] coef = null;
                double mst, ey, fpr;
                BasicArrayMath.PolynomialLeastSquares(xval, yval, 2, 
                                                      false, false, false, false, 
                                                      out mst, out coef, out fpr, out ey);

                if (coef != null && !NorleriaUtilities.BasicMathTools.IsNaN(coef[0]) 
                                 && !NorleriaUtilities.BasicMathTools.IsNaN(coef[1]) 
                                 && !NorleriaUtilities.BasicMathTools.IsNaN(coef[2]))
                {
                    // The parabola must open downwards for peaks and upwards for dips; otherwise
                    // the integer position stays and false is returned.
                    if (coef[2] < 0 && PeaksUp != false || coef[2] > 0 && PeaksUp == false)
                    {
                        double temp = 0;
                        // The vertex of c0 + c1 t + c2 t^2 lies at t = -c1 / (2 c2). Values 1, 3,
                        // 2 at t = -1, 0, 1 give c1 = 0.5, c2 = -1.5, t ≈ 0.167 and a height of
                        // about 3.042. A c2 accepted by IsZero leaves the offset at 0.
                        if (!NorleriaUtilities.BasicMathTools.IsZero(coef[2])) temp = -coef[1] / (2 * coef[2]);
                        PkLoc = PeakIndex + temp;
                        // The height is the fitted value at the vertex, in the data's own sign,
                        // because the raw DataArray values were fitted.
                        PkHeight = coef[0] + coef[1] * temp + coef[2] * temp * temp;

                        bStatus = true;
                    }
                }
            }

            return bStatus;

        } // InterpolatePeak

    } // class end
} // namespace end
