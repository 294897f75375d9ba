using System;
using NorleriaUtilities;

namespace BasicMathOperations
{
    /// <summary>
    /// Summary description for polycrv
    /// </summary>
    public class PolynomialCurve
    {
        ///<summary>
        /// Calculates a polynom given by its coefficients using NumPoints support points.
        /// result = p[0] * x^0 + p[1]*x^1 + .... p[n]*x^n  ( [polycrv] )
        ///</summary>
        ///<param name="CoefficientList">Coefficients of the polyom</param>
        ///<param name="X1">starting point of the polynom</param>
        ///<param name="X2">end point of the polynom</param>
        ///<param name="NumPoints">number of support points</param>
        ///<returns>y values of the polynom</returns>
        public double[] Generate(ListWithEvents<double> CoefficientList, double X1, double X2, int NumPoints)
        {
            double xvalue, increment;
            int i,helpValue;
            double[] data = null;

            // At least two points are needed because the spacing divides by NumPoints - 1.
            // Otherwise null is returned. X1 0, X2 1 and NumPoints 5 give an increment of 0.25.
            if (NumPoints > 1)
            {
                data = new double[NumPoints];

                increment = (X2 - X1) / (NumPoints - 1);
                xvalue = X1;

                for (i = 0; i < NumPoints; i++)
                {
                    data[i] = 0;
                    helpValue = 0;
                    foreach (double d in CoefficientList)
                    {
                        // The list order sets the powers: the first coefficient is x^0.
                        // Math.Pow(0, 0) is 1, so the constant term still counts at x = 0.
                        data[i] += d * Math.Pow(xvalue, helpValue);
                        helpValue++;
                    }

                    // x is advanced by repeated addition, so the last x can differ from X2 by
                    // rounding.
                    xvalue += increment;
                }
            }

            return data;
        }  // Generate

        /*---------------------------------------------------------*/
        ///<summary>
        /// Calculates a polynom given by its coefficients using given support points [NumX1]
        ///</summary>
        ///<param name="CoefficientList">Coefficients for the polynomial</param>
        ///<param name="X1">double array with x values</param>
        ///<returns>y values of the polynom for each x values</returns>
        public double[] Generate(ListWithEvents<double> CoefficientList, double[] X1)
        {
            double xvalue;
            int i, helpValue;
            double[] data = null;
            int numPts = X1.GetLength(0);

            // An empty X1 gives null, not an empty array.
            if (numPts > 0)
            {
                data = new double[numPts];

                xvalue = 0;

                for (i = 0; i < numPts; i++)
                {
                    xvalue = X1[i];
                    data[i] = 0;
                    helpValue = 0;
                    foreach (double d in CoefficientList)
                    {
                        data[i] += d * Math.Pow(xvalue, helpValue);
                        helpValue++;
                    }

                }
            }

            return data;
        }  // Generate

        /*---------------------------------------------------------*/
        ///<summary>
        /// Calculates a polynom give by its coefficients using NumPoints support points [plycrv]
        ///</summary>
        ///<param name="CoefficientList">Polynomial Coefficients</param>
        ///<param name="X1">starting point of the polynom</param>
        ///<param name="X2">end point of the polynom</param>
        ///<param name="NumPoints">number of support points of the new polynom (also size of x and y)</param>
        ///<param name="XArray">double array with x values</param>
        ///<param name="YArray">double array with the y values</param>
        ///<returns>true if calculation could be performed, otherwise false</returns>
        public bool Generate(ListWithEvents<double> CoefficientList,
                                  double X1,
                                  double X2,
                                  int NumPoints,
                                  out double[] XArray,
                                  out double[] YArray)
        {
            bool bRes = false;
            double xvalue, increment;
            int i, helpValue;
            XArray = null;
            YArray = null;

            // For fewer than two points this returns false and leaves both arrays null.
            if (NumPoints > 1)
            {
                XArray = new double[NumPoints];
                YArray = new double[NumPoints];

                helpValue = 0;
                increment = (X2 - X1) / (NumPoints - 1);
                xvalue = X1;

                for (i = 0; i < NumPoints; i++)
                {
                    XArray[i] = xvalue;
                    YArray[i] = 0;
                    // The exponent restarts at 0 for every x.
                    helpValue = 0;
                    foreach (double d in CoefficientList)
                    {
                        YArray[i] += d * Math.Pow(xvalue, helpValue);
                        helpValue++;
                    }

                    xvalue += increment;
                }
                bRes = true;
            }

            return bRes;

        }  // Generate

        /*---------------------------------------------------------*/
        ///<summary>
        /// Calculates a polynom by means of support points given as coefficients [XpypNx1]
        ///</summary>
        ///<param name="XPointArray">x values of the support points</param>
        ///<param name="YPointArray">y values of the support points, XPointArray and YPointArray must have same length</param>
        ///<param name="X1">starting point of the polynom</param>
        ///<param name="X2">end point of the polynom</param>
        ///<param name="NumPoints">number of points</param>
        ///<param name="XArray">x values of the new polynome</param>
        ///<param name="YArray">y values of the new polynome</param>
        ///<returns>true if calculation could be performed, otherwise false</returns>
        public bool Generate(double[] XPointArray,
                                  double[] YPointArray,
                                  double X1,
                                  double X2,
                                  int NumPoints,
                                  out double[] XArray,
                                  out double[] YArray)
        {
            // Despite the name, this is a piecewise linear interpolation through the support
            // points. XPointArray must be ascending, with distinct values, and YPointArray must be
            // at least as long.
            bool bRes = false;
            XArray = null;
            YArray = null;
            int numPts = XPointArray.GetLength(0);

            if (NumPoints > 1 && numPts > 0)
            {
                XArray = new double[NumPoints];
                YArray = new double[NumPoints];

                int i, j;
                double increment;
                double yvalue;

                j = 0;
                increment = (X2 - X1) / (NumPoints - 1);
                yvalue = 0;

                double xvalue = X1;
                // The output x grid is evenly spaced from X1 to X2, built by repeated addition.
                for (i = 0; i < NumPoints; i++, xvalue += increment)
                {
                    XArray[i] = xvalue;
                    j = 0;
                    // Any x outside [first, last] support x gets NaN instead of being
                    // extrapolated.
                    if (xvalue >= XPointArray[j] && xvalue <= XPointArray[numPts - 1])
                    {
                        // The search steps j to the segment whose upper end is the first support x
                        // not below xvalue.
                        while (xvalue > (XPointArray[j + 1]) && (j < numPts))
                            j++;
                        if (j < numPts)
                        {
                            // This is the slope of segment j. Points (0,0) and (2,4) give a slope
                            // of 2.
                            yvalue = (YPointArray[j + 1] - YPointArray[j]) / (XPointArray[j + 1] - XPointArray[j]);
                            // This is y_j + slope·(x − x_j) written out. For the points above, x =
                            // 1 gives 2.
                            YArray[i] = yvalue * xvalue + YPointArray[j] - yvalue * XPointArray[j];
                        }
                    }
                    else
                        YArray[i] = double.NaN;
                }

                bRes = true;
            }

            return bRes;
        }
    }
}
