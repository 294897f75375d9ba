namespace BasicMathOperations
{
    /// <summary>
    /// Provides methods for spline interpolation.
    /// </summary>
    public class SplineInterpolate
    {
        ///<summary>
        /// Interpolates a data array by means of spline interpolation [intp1sp]
        ///</summary>
        ///<param name="DataArray">double array with raw data</param>
        ///<param name="InitialXIn">startposition of the input data points</param>
        ///<param name="DeltaXIn">x-Step between the input data points</param>
        ///<param name="InitialXOut">start position of the output data points</param>
        ///<param name="DeltaXOut">Resolution of the interpolated spectrum, not used in calc. value is passed to guarantee compatibilty with
        /// other functions.</param>
        ///<param name="XOut">new x axis after interpolation</param>
        ///<returns>double array with new  x-axis data points</returns>
        ///<remarks>For in-place interpolation, the data array has to be large enough to contain all new data.</remarks>
        public static double[] Interpolate(double[] DataArray, 
                                           double InitialXIn, 
                                           double DeltaXIn,
                                           double InitialXOut, 
                                           double DeltaXOut, 
                                           int XOut)
        {
            // This only forwards to OneDimInterpolate.
            return OneDimInterpolate(DataArray, InitialXIn, DeltaXIn, InitialXOut, DeltaXOut, XOut);
        } // Interpolate

        ///<summary>
        /// Interpolates a data array by means of spline interpolation [o1intp]
        ///</summary>
        ///<param name="DataArray">double array with raw data</param>
        ///<param name="InitialXIn">startposition of the input data points</param>
        ///<param name="DeltaXIn">x-Step between the input data points</param>
        ///<param name="InitialXOut">start position of the output data points</param>
        ///<param name="DeltaXOut">Resolution of the interpolated spectrum, not used in calc. value is passed to guarantee compatibilty with
        /// other functions.</param>
        ///<param name="XOut">new x axis after interpolation</param>
        ///<returns>double array with new  x-axis data points</returns>
        public static double[] OneDimInterpolate(double[] DataArray, 
                                                 double InitialXIn, 
                                                 double DeltaXIn,
                                                 double InitialXOut, 
                                                 double DeltaXOut, 
                                                 int XOut)
        {
            double[] outData = null;
            double[] work = null;

            double t = 0;
            double tIntPol = 0;
            double xhigh = 0;
            double xlow = 0;
            double ylow = 0;
            double yhigh = 0;
            double yd1 = 0;
            double yd2 = 0;
            int LowerBase = 0;
            int counter = 0;
            int numInArray = 0;

            // test for null reference
            if ((DataArray == null) || (NorleriaUtilities.BasicMathTools.Compare(DeltaXIn, 0)))
                return null;

            // This is the index of the last input sample.
            numInArray = DataArray.GetLength(0) - 1; //must be minus 1 because arrays start at zero

            // At least three samples are required, because Spline needs one interior point.
            // Otherwise null is returned.
            if (DataArray.GetLength(0) > 2)
            {
                outData = new double[XOut];
                if (outData != null)
                {
                    // This holds the second derivatives for every input sample, on the same
                    // indexing as DataArray.
                    work = Spline(DataArray, 0, DataArray.GetLength(0),DeltaXIn);
                    if (work != null)
                    {
                        counter = 0;
                        t = InitialXOut;
                        for (int i = 0; i < XOut; i++)
                        {
                            // LowerBase is the left neighbour of t. With InitialXIn 100, DeltaXIn
                            // 2 and t 105, it is 2, giving an interval of 104..106. The clamping
                            // makes points outside the input range use the first or last
                            // interval's cubic.
                            LowerBase = (int)((t - InitialXIn) / DeltaXIn);
                            if (LowerBase < 0) LowerBase = 0;
                            if (LowerBase >= numInArray) LowerBase = numInArray - 1; ;
                            // A NaN in either neighbour makes the output NaN, so gaps in the input
                            // stay gaps.
                            if (NorleriaUtilities.BasicMathTools.IsNaN(DataArray[LowerBase]) || NorleriaUtilities.BasicMathTools.IsNaN(DataArray[LowerBase + 1]))
                            {
                                tIntPol = double.NaN;
                            }
                            else
                            {
                                xlow = InitialXIn + LowerBase * DeltaXIn;
                                xhigh = xlow + DeltaXIn;
                                ylow = DataArray[LowerBase];
                                yhigh = DataArray[LowerBase + 1];
                                yd1 = work[LowerBase];
                                yd2 = work[LowerBase + 1];
                                tIntPol = Splint(t, xlow, xhigh, ylow, yhigh, yd1, yd2);
                            }
                            outData[counter] = tIntPol;
                            counter++;

                            // DeltaXOut sets the output step here, and XOut sets the output count.
                            t = t + DeltaXOut;
                        } // for 
                    }
                    else
                    {
                        outData = null;
                    }
                }
            }
            return outData;
        }// OneDimInterpolate

        /*************************************************************************/
        /// <summary>
        /// performs a cubic spline interpolation on an array using the division in 
        /// the x-Axix as done in IntStartX and IntEndX. [spline] [splincd]
        /// </summary>
        /// <param name="DataArray">double array with raw data</param>
        /// <param name="StartElement">first element of the array which should be considered</param>
        /// <param name="EndElement">first element to be kept (number of elements = EndElement-StartElement)</param>
        /// <param name="DeltaX">spacing of the data points</param>
        /// <returns>double array with second cubic derivatives</returns>
        private static double[] Spline(double[] DataArray, int StartElement, int EndElement, 
                                       double DeltaX)
        {
            double[] retArray = null;
            double[] work = null;
            int loopLength;

            double p;
            // This is the ratio of left spacing to the full two-sided spacing, which is 0.5 for
            // equally spaced samples.
            double c = 0.5; // precalculated in  FORTRAN version
            double hm1;
            double d1;   // squared spacing of the data points
            int i1 = 0;

            // test for null reference
            if ((DataArray == null) || NorleriaUtilities.BasicMathTools.Compare(DeltaX, 0) || (DataArray.GetLength(0) < 3))
                return retArray;

            // The two bounds may be given in either order.
            if (StartElement > EndElement)
            {
                int hStart = StartElement;
                StartElement = EndElement;
                EndElement = hStart;
            }

            loopLength = EndElement - StartElement;
            if (loopLength == 0)
                return retArray;

            work = new double[loopLength];
            retArray = new double[loopLength];

            if (work != null && retArray != null)
            {
                int in1 = 0;
                int i = 0;
                int n1 = 0;
                int m1 = 0;
                int k1 = 0;
                // The second derivative is zero at the first point, giving a natural spline end.
                retArray[m1] = 0;
                work[in1] = 0;
                k1 = StartElement + 1;
                m1 = m1 + 1;
                n1 = n1 + 1;

                i1 = loopLength - 1;
                d1 = DeltaX * DeltaX;

                // This is forward elimination of the tridiagonal system. retArray temporarily
                // holds the elimination factors, and work holds the reduced right-hand sides.
                for (i = 1; i < i1; i++)
                {
                    hm1 = retArray[m1 - 1];
                    p = c * hm1 + 2.0;
                    // This keeps the divisions below away from a zero pivot.
                    if (NorleriaUtilities.BasicMathTools.Compare(p, 0))
                        p = 0.0001;
                    // A NaN among the three neighbours sets the factor and right-hand side to
                    // zero, so the curvature is taken as zero next to a gap.
                    if (NorleriaUtilities.BasicMathTools.IsNaN(DataArray[k1 - 1]) ||
                        NorleriaUtilities.BasicMathTools.IsNaN(DataArray[k1]) ||
                        NorleriaUtilities.BasicMathTools.IsNaN(DataArray[k1 + 1]))
                    {
                        retArray[m1] = 0;
                        m1++;
                        work[n1] = 0;
                    }
                    else
                    {
                        retArray[m1] = (c - 1.0) / p;
                        m1++;
                        // This is 3 times the second difference over h². Samples 1, 4, 9 at
                        // spacing 1 give 2·3 = 6.
                        work[n1] = (DataArray[k1 + 1] - 2.0 * DataArray[k1] + DataArray[k1 - 1]) / d1;
                        work[n1] *= 3.0;
                        work[n1] = (work[n1] - c * work[n1 - 1]) / p;
                    }
                    n1++;
                    k1++;
                }

                // The second derivative is also zero at the last point. The loop below
                // back-substitutes from the end toward the start.
                work[n1] = 0;
                retArray[m1] = 0;
                n1--;
                m1--;
                k1 = m1;

                i1 = loopLength - 1;
                i = i1 - 1;
                for (; i >= 0; i--)
                {
                    retArray[m1] = retArray[k1] * retArray[k1 + 1] + work[n1];
                    m1--;
                    k1--;
                    n1--;
                }
            }
            return retArray;
        } //  Spline

        /*************************************************************************/
        /// <summary>
        /// performs the cubic spline interpolation [splint]
        /// </summary>
        /// <param name="X">x value to interpolate</param>
        /// <param name="X1">lower x base</param>
        /// <param name="X2">upper x base</param>
        /// <param name="Y1">function value at lower x base</param>
        /// <param name="Y2">function value at upper x base</param>
        /// <param name="YD1">second derivation at lower base</param>
        /// <param name="YD2">second derivation at upper base</param>
        /// <returns>interpolated value at position X</returns>
        public static double Splint(double X, 
                                    double X1, 
                                    double X2, 
                                    double Y1, 
                                    double Y2, 
                                    double YD1, 
                                    double YD2)
        {
            double p, q, d1;
            d1 = X2 - X1;
            // A zero-width interval has no defined interpolation, so NaN is returned.
            if (NorleriaUtilities.BasicMathTools.Compare(d1, 0))
            {
                return double.NaN;
            }
            else
            {
                // p and q are weights that sum to 1. At X = X1, p is 1 and q is 0, and the cubic
                // term vanishes, so Y1 is returned exactly. Midway, each cubic factor is 0.125 -
                // 0.5 = -0.375.
                p = (X2 - X) / d1; // symmetric interpolation
                q = (X - X1) / d1;
                return p * Y1 + q * Y2 + ((p * p * p - p) * YD1 + (q * q * q - q) * YD2) * (d1 * d1) / 6.0;
            }
        } // Splint
    }
}
