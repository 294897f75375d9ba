using System;

namespace BasicMathOperations
{
    /**********************************************************************/
    /// <summary>
    /// Provides methods to calculate natural splines.
    /// </summary>
    public class NaturalSplines
    {
        /// <summary>
        /// Cubic natur spline. [cubspl] (single)
        /// </summary>
        /// <param name="inX">x of spline points</param>
        /// <param name="inY">y of spline points</param>
        /// <param name="outXFrom">x-value where the result should start</param>
        /// <param name="outXTo">x-value where the result should end</param>
        /// <param name="outY">result values. Specifies also the size of the result vector!</param>
        /// <param name="deriv1">starting value of derivation (MaxValue for natural condition)</param>
        /// <param name="derivN">end value of derivation (MaxValue for natural condition)</param>
        public static void CubicNaturSpline
			                 (float[]  inX,
							  float[]  inY,
							  double   outXFrom, 
							  double   outXTo,
							  float[]  outY,
							  float    deriv1,
							  float    derivN)
		{
			// inY sets the point count and inX must match it. _NRSpline also needs at least two
			// points, because it reads x[1] and u[n-2].
			int    numInPts  = inY.Length;
			int    numOutPts = outY.Length;
			
			if (inX.Length != numInPts)
					throw new System.ArgumentException("CubicNaturSpline");

			// help1 receives the second derivative at each support point. The interpolation below
			// reads it at both ends of the current interval.
			float[] help1 = new float[numInPts];
			
			/* calculate second derivation y2 of support points (Numerical Recipes) */
			_NRSpline(inX, inY, deriv1, derivN, help1);
			
			/* iterate over out values and fill the output array */

			double incXOut = numOutPts > 1 ? (outXTo - outXFrom) / (numOutPts-1) : 0;
			
			// Output x-values are evenly spaced with both ends included: 0 to 10 with 6 points
			// gives a step of 2 (0, 2, ..., 10). A single output point gets step 0 and is
			// evaluated at outXFrom only.
			int i    = 0;
			// tInd is never reset between output points, so each search continues where the last
			// one stopped. This requires inX to be ascending and the output x-values not to
			// decrease (outXFrom <= outXTo).
			int tInd = 0;			

			for(i = 0; i < numOutPts; i++)
			{
    			// xOut is computed from i rather than accumulated, so rounding does not add up
    			// over the points. After the scan below, inX[tInd-1] < xOut <= inX[tInd].
    			double xOut = outXFrom+ i * incXOut;
                				
				/*-- find support points (splitting interval) --*/
				for( ; (tInd < numInPts) && (inX[tInd] < xOut); tInd++)
				;
				
                /*-- no spline calculation required --*/
				if (tInd == 0) /* xOut at the beginning */			
				{
					// x-values at or before the first support point take inY[0]; there is no
					// extrapolation.
					outY[i] = inY[0];
				}
                else if (tInd == numInPts) /* xOut after the end */
				{
					// x-values beyond the last support point are held at the last y-value.
					outY[i] = inY[numInPts-1];
				}
				else /* interpolate */
				{
					// The scan passed inX[tInd-1] and stopped at inX[tInd], so deltaX is positive
					// as long as the output x-values do not decrease.
					float deltaX = inX[tInd]   - inX[tInd-1];
					// a and b weight the left and right point and sum to 1. An xOut a quarter into
					// the interval gives a = 0.75, b = 0.25.
					float a      = (float)((inX[tInd]  - xOut) / deltaX);
					float b      = (float)((xOut       - inX[tInd-1]) / deltaX);
					
					// Linear interpolation plus the cubic correction from the second derivatives.
					// The correction is zero when a or b is 1, so the curve passes through every
					// inY.
					outY[i] = a   * inY[tInd-1]
					        + b   * inY[tInd]
							+ ((a*a*a-a) * help1[tInd-1] + (b*b*b-b) * help1[tInd]) * (deltaX*deltaX) / 6.0f;
                }
			} /* for all out pts */
		} /* CubicNaturSpline() */
		
        /*******************************************************************/
        /// <summary>
        /// Cubic Natur Spline. [cubspl] (double)
        /// </summary>
        /// <param name="inX">x-values of the spline support points</param>
        /// <param name="inY">y-values of the spline support points</param>
        /// <param name="outXFrom">start x-value of the spline result</param>
        /// <param name="outXTo">end x-value of the spline result</param>
        /// <param name="outY">result of the spline calculation. Specifies also the number of spline result points.</param>
        /// <param name="deriv1">starting value of derivation (MaxValue for natural condition)</param>
        /// <param name="derivN">end value of derivation (MaxValue for natural condition)</param>
        public static void CubicNaturSpline
							 (double[] inX,
							  double[] inY,
							  double   outXFrom,
                              double   outXTo,
							  double[] outY,
							  double   deriv1,
							  double   derivN)
		{
			// Same steps as the float overload, carried out entirely in double.
			int numInPts = inY.Length;
			
			if (inX.Length != numInPts)
                throw new System.ArgumentException("CubicNaturSpline");
			
			int numOutPts = outY.Length;

			double[] help1 = new double[numInPts];
			
			/* calculate second derivation y2 of support points (Numerical Recipes) */
			_NRSpline(inX, inY, deriv1, derivN, help1);
			
			/* iterate over out values and fill the output array */

			double incXOut = numOutPts > 1 ? (outXTo - outXFrom) /  (numOutPts-1) : 0;
			
			int i    = 0;
			// As in the float overload, tInd only moves forward, so inX must be ascending and
			// outXFrom <= outXTo.
			int tInd = 0;			

			for(i = 0; i < numOutPts; i++)
			{
    			double xOut = outXFrom+ i * incXOut;
                				
				/*-- find support points (splitting interval) --*/
				for( ; (tInd < numInPts) && (inX[tInd] < xOut); tInd++)
				;
				
                /*-- no spline calculation required --*/
				if (tInd == 0) /* xOut at the beginning */			
				{
					outY[i] = inY[0];
				}
                else if (tInd == numInPts) /* xOut after the end */
				{
					outY[i] = inY[numInPts-1];
				}
				else /* interpolate */
				{
					double deltaX = inX[tInd]   - inX[tInd-1];
					double a      = (inX[tInd]  - xOut) / deltaX;
					double b      = (xOut       - inX[tInd-1]) / deltaX;
					
					// At a support point one weight is 1 and the other 0, so the result equals inY
					// there exactly.
					outY[i] = a   * inY[tInd-1]
					        + b   * inY[tInd]
							+ ((a*a*a-a) * help1[tInd-1] + (b*b*b-b) * help1[tInd]) * (deltaX*deltaX) / 6.0d;
				} /* else */
			} /* for all out pts */
		} /* CubicNaturSpline() */
		
        /*******************************************************************/
        public static void CubicNaturSpline  
                             (float[] inX,
                              float[] inY,
                              double outXFrom,
                              double outXTo,
                              int numOutPts,
                              out float[] outY)
        {
            // float.MaxValue at both ends selects the natural condition, a zero second derivative
            // at the first and last point.
            outY = new float[numOutPts];
            CubicNaturSpline(inX, inY, outXFrom, outXTo, outY, float.MaxValue, float.MaxValue);
        }

        public static void CubicNaturSpline  
                             (double[] inX,
                              double[] inY,
                              double outXFrom,
                              double outXTo,
                              int numOutPts,
                              out double[] outY)
        {
            outY = new double[numOutPts];
            // float.MaxValue widens to double here. IsNaturalBoundaryCondition(double) tests >=
            // float.MaxValue, so the natural condition is still selected.
            CubicNaturSpline(inX, inY, outXFrom, outXTo, outY, float.MaxValue, float.MaxValue);
        }

        ///<summary>
        /// Cubic natur spline with double arrays, possibly of larger size. [cspldv] [csplpx] (single)
        ///</summary>
        ///<param name="srcXleft">left X value of the input (can be less than first support point)</param>
        ///<param name="srcXright">right X value of the input (can be larger than last support point)</param>
        ///<param name="srcOffs">offset in the original source vector of inY; 0 if not required</param>
        ///<param name="srcStride">inY is covering inY.Length / srcStride elements; 1 if not required</param>
        ///<param name="inY">input points</param>
        ///<param name="dstXleft">left X value of the result</param>
        ///<param name="dstXright">right X value of the result</param>
        ///<param name="dstOffs">offset in the destination vector where the result should be written</param>
        ///<param name="dstStride">number of elements in the destination vector between two result elements</param>
        ///<param name="Ydst">result</param>
        ///<param name="deriv1">starting value of derivation (MaxValue for natural condition)</param>
        ///<param name="derivN">end value of derivation (MaxValue for natural condition)</param>
        public static void CubicNaturSpline (
                                double srcXleft,
                                double srcXright,
                                int    srcOffs,
                                int    srcStride,
                                float[]inY,
                                double dstXleft,
                                double dstXright,
                                int    dstOffs,
                                int    dstStride,
                                float []Ydst,
                                float  deriv1,
                                float  derivN)
        {
            // Integer division drops a trailing partial stride: 10 values with stride 3 give 3
            // points. The indices i*srcStride+srcOffs stay inside inY only while srcOffs <
            // srcStride. A stride of 0 throws DivideByZeroException.
            int numInPts  = inY.Length / srcStride;
            int numOutPts = Ydst.Length / dstStride;
            
            // Two points are the minimum, because xDelta divides by numInPts-1 and _NRSpline reads
            // x[1].
            if (numInPts < 2) /* minimum interpolation */
                throw new System.ArgumentException("CubicNaturSpline");

            // Source x-values are equally spaced from srcXleft to srcXright inclusive. For
            // example, 0 to 4 over 5 points gives xDelta 1 and x = 0, 1, 2, 3, 4. They are stored
            // as float, so the positions are rounded.
            double xDelta = (srcXright - srcXleft) / (numInPts-1);		

            // The array overload reads and writes contiguously. A gather into strideY is therefore
            // needed when srcStride is not 1, and a scatter from tmpdst when dstStride is not 1.
            if ((srcStride == 1) && (dstStride == 1)) /* calculate X vector */
            {
                float[] inX  = new float[numInPts];
                double xx = srcXleft;
                int i =0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = (float)xx;
                    xx += xDelta;
                }
                
                CubicNaturSpline(inX, inY, dstXleft, dstXright, Ydst, deriv1, derivN);
            }
            else if (dstStride == 1)
            {
                float[] inX  = new float[numInPts];
                float[] strideY  = new float[numInPts];
                double xx = srcXleft;
                int i = 0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = (float)xx;
                    xx += xDelta;
                    strideY[i] = inY[i *srcStride + srcOffs];
                }

                CubicNaturSpline(inX, strideY, dstXleft, dstXright, Ydst, deriv1, derivN);
            }
            else if (srcStride == 1)
            {
                float[] inX  = new float[numInPts];
                double xx = srcXleft;
                int i = 0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = (float)xx;
                    xx += xDelta;
                }

                // The array overload takes the output count from the array length, so tmpdst holds
                // exactly numOutPts values before they are spread out by dstStride.
                float[] tmpdst  = new float[numOutPts];

                CubicNaturSpline(inX, inY, dstXleft, dstXright, tmpdst, deriv1, derivN);
                
                for (i=0;i<numOutPts;i++)
                {
                    // Writes go to dstOffs, dstOffs+dstStride, and so on; they stay in range only
                    // while dstOffs < dstStride.
                    Ydst[i*dstStride + dstOffs] = tmpdst[i];
                }
            }
            else 
            {
                // now, both srcStride and dstStride are >= 2
                float[] inX  = new float[numInPts];
                float[] strideY  = new float[numInPts];
                double xx = srcXleft;
                int i = 0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = (float)xx;
                    xx += xDelta;
                    strideY[i] = inY[i *srcStride + srcOffs];
                }

                float[] tmpdst  = new float[numOutPts];

                CubicNaturSpline(inX, strideY, dstXleft, dstXright, tmpdst, deriv1, derivN);
                for (i=0;i<numOutPts;i++)
                {
                    Ydst[i*dstStride + dstOffs] = tmpdst[i];
                }
            }
        }

        ///<summary>
        /// Cubic natur spline with double arrays, possibly of larger size.[cspldv] [csplpx] (double)
        ///</summary>
        ///<param name="srcXleft">left X value of the input (can be less than first support point)</param>
        ///<param name="srcXright">right X value of the input (can be larger than last support point)</param>
        ///<param name="srcOffs">offset in the original source vector of inY; 0 if not required</param>
        ///<param name="srcStride">inY is covering inY.Length / srcStride elements; 1 if not required</param>
        ///<param name="inY">input points</param>
        ///<param name="dstXleft">left X value of the result</param>
        ///<param name="dstXright">right X value of the result</param>
        ///<param name="dstOffs">offset in the destination vector where the result should be written</param>
        ///<param name="dstStride">number of elements in the destination vector between two result elements</param>
        ///<param name="Ydst">result</param>
        ///<param name="deriv1">starting value of derivation (MaxValue for natural condition)</param>
        ///<param name="derivN">end value of derivation (MaxValue for natural condition)</param>
        public static void CubicNaturSpline (
                                double srcXleft,
                                double srcXright,
                                int    srcOffs,
                                int    srcStride,
                                double[]inY,
                                double dstXleft,
                                double dstXright,
                                int    dstOffs,
                                int    dstStride,
                                double []Ydst,
                                double deriv1,
                                double derivN)
        {
            // Same layout rules and branches as the float overload, but the x-values stay in
            // double.
            int numInPts  = inY.Length / srcStride;
            int numOutPts = Ydst.Length / dstStride;
            
            if (numInPts < 2) /* minimum interpolation */
                throw new System.ArgumentException("CubicNaturSpline");

            double xDelta = (srcXright - srcXleft) / (numInPts-1);		

            if ((srcStride == 1) && (dstStride == 1)) /* calculate X vector */
            {
                double[] inX  = new double[numInPts];
                double xx = srcXleft;
                int i =0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = xx;
                    xx += xDelta;
                }
                
                CubicNaturSpline(inX, inY, dstXleft, dstXright, Ydst, deriv1, derivN);
            }
            else if (dstStride == 1)
            {
                double[] inX  = new double[numInPts];
                double[] strideY  = new double[numInPts];
                double xx = srcXleft;
                int i = 0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = xx;
                    xx += xDelta;
                    strideY[i] = inY[i *srcStride + srcOffs];
                }

                CubicNaturSpline(inX, strideY, dstXleft, dstXright, Ydst, deriv1, derivN);
            }
            else if (srcStride == 1)
            {
                double[] inX  = new double[numInPts];
                double xx = srcXleft;
                int i = 0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = xx;
                    xx += xDelta;
                }

                double[] tmpdst  = new double[numOutPts];

                CubicNaturSpline(inX, inY, dstXleft, dstXright, tmpdst, deriv1, derivN);
                
                for (i=0;i<numOutPts;i++)
                {
                    Ydst[i*dstStride + dstOffs] = tmpdst[i];
                }
            }
            else 
            {
                // now, both srcStride and dstStride are >= 2
                double[] inX  = new double[numInPts];
                double[] strideY  = new double[numInPts];
                double xx = srcXleft;
                int i = 0;
                
                for (;i<numInPts;i++)
                {
                    inX[i] = xx;
                    xx += xDelta;
                    strideY[i] = inY[i *srcStride + srcOffs];
                }

                double[] tmpdst  = new double[numOutPts];

                CubicNaturSpline(inX, strideY, dstXleft, dstXright, tmpdst, deriv1, derivN);
                for (i=0;i<numOutPts;i++)
                {
                    Ydst[i*dstStride + dstOffs] = tmpdst[i];
                }
            }
        }
        
        ///<summary>
        /// Cubic natur spline. [dspdvc] (single)
        ///</summary>
        ///<param name="srcXleft">left X value of the input (can be less than first support point)</param>
        ///<param name="srcXright">right X value of the input (can be larger than last support point)</param>
        ///<param name="inY">input points</param>
        ///<param name="dstXleft">left X value of the result</param>
        ///<param name="dstXright">right X value of the result</param>
        ///<param name="numOutPts">number of output points</param>
        ///<param name="Ydst">result</param>
        public static void CubicNaturSpline ( 
                                double srcXleft, 
                                double srcXright, 
                                float[]inY,
                                double dstXleft,
                                double dstXright, 
                                int    numOutPts,
                                out float[] Ydst)
        {
            Ydst = new float[numOutPts];
            // Offset 0 and stride 1 on both sides select the contiguous branch, and both ends use
            // the natural condition.
            CubicNaturSpline(srcXleft, srcXright, 0, 1, inY, dstXleft, dstXright, 0, 1, 
                             Ydst, float.MaxValue, float.MaxValue);
        }

        ///<summary>
        /// Cubic natur spline. [dspdvc] (double)
        ///</summary>
        ///<param name="srcXleft">left X value of the input (can be less than first support point)</param>
        ///<param name="srcXright">right X value of the input (can be larger than last support point)</param>
        ///<param name="inY">input points</param>
        ///<param name="dstXleft">left X value of the result</param>
        ///<param name="dstXright">right X value of the result</param>
        ///<param name="numOutPts">number of output points</param>
        ///<param name="Ydst">result</param>
        public static void CubicNaturSpline ( 
                                double srcXleft, 
                                double srcXright, 
                                double[]inY,
                                double dstXleft,
                                double dstXright, 
                                int    numOutPts,
                                out double[] Ydst)
        {
            Ydst = new double[numOutPts];
            // float.MaxValue is passed for the double boundaries too;
            // IsNaturalBoundaryCondition(double) still reads it as natural.
            CubicNaturSpline(srcXleft, srcXright, 0, 1, inY, dstXleft, dstXright, 0, 1, 
                             Ydst, float.MaxValue, float.MaxValue);
        }

        /*******************************************************************/
        private static bool IsNaturalBoundaryCondition(float x)
        {
            return (x == float.MaxValue || !IsFinite(x));
        }
        private static bool IsNaturalBoundaryCondition(double x)
        {
            // A double boundary counts as natural from float.MaxValue upward, so the
            // float.MaxValue marker survives widening to double. NaN and infinities also select
            // it; large negative values do not.
            return (x >= float.MaxValue || !IsFinite(x));
        }

        /*******************************************************************/
		/// <summary>
		/// Calculate the second derivation of the array. [spline]
		/// From the book Numerical Recipes. [Pag 88ff].
		/// </summary>
		/// <param name="x">array with x values</param>
		/// <param name="y">array with y values</param>
		/// <param name="yp1">first derivation of y in first pixel (or float.MaxValue if Ynat)</param>
		/// <param name="ypn">last derivation in last pixel (or float.MaxValue if Ynat)</param>
		/// <param name="y2">result; second derivation of the y vector</param>
		private static void _NRSpline( float[] x, float[] y, double yp1, double ypn, float[] y2)
		{
			// Solves the tridiagonal system for the second derivatives. The forward sweep stores
			// the decomposition in y2 and u, and the backward loop turns y2 into the result. With
			// fewer than two points, u[n-2] is out of range.
			int n = x.Length;
			int i, k;
			double p, qn, sig, un;
			// Intermediates are computed in double but stored as float in u and y2.
			float[] u = new float[n]; 
			
			// yp1 is double here, so the double test applies even to a float deriv1. A non-natural
			// start fixes the first slope to yp1.
			if (IsNaturalBoundaryCondition(yp1)) 
				y2[0] = u[0] = 0.0f;
			else {
				y2[0] = -0.5f;
				u[0]=(float)((3.0/(x[1]-x[0]))*((y[1]-y[0])/(x[1]-x[0])-yp1));
			}

			for (i=1;i<n-1;i++) {
				// sig is the relative position of x[i] between its neighbours and is 0.5 for equal
				// spacing. With a natural start and equal spacing, p = 2 and y2[1] = -0.25.
				sig=(x[i]-x[i-1])/(x[i+1]-x[i-1]);
				p=sig*y2[i-1]+2.0;
				y2[i]=(float)((sig-1.0)/p);
				// Difference of the slopes on both sides of x[i]; the next line turns it into the
				// reduced right-hand side.
				u[i]=(y[i+1]-y[i])/(x[i+1]-x[i]) - (y[i]-y[i-1])/(x[i]-x[i-1]);
				u[i]=(float)((6.0*u[i]/(x[i+1]-x[i-1])-sig*u[i-1])/p);
			}

			// A natural end gives qn = un = 0, which makes y2[n-1] exactly 0.
			if (IsNaturalBoundaryCondition(ypn)) 
				qn = un = 0.0;
			else {
				qn=0.5;
				un=(3.0/(x[n-1]-x[n-2]))*(ypn-(y[n-1]-y[n-2])/(x[n-1]-x[n-2]));
			}
			y2[n-1]=(float)((un-qn*u[n-2])/(qn*y2[n-2]+1.0));
			
			// Back-substitution must run from the end, since each y2[k] needs the finished
			// y2[k+1].
			for (k=n-2;k>=0;k--)
				y2[k]=y2[k]*y2[k+1]+u[k];
		} /* NRSpline() */
		
		/*******************************************************************/
		/// <summary>
		/// Calculate the second derivation of the array. [spline]
		/// From the book Numerical Recipes. [Pag 88ff].
		/// </summary>
		/// <param name="x">array with x values</param>
		/// <param name="y">array with y values</param>
		/// <param name="yp1">first derivation of y in first pixel (or float.MaxValue if Ynat)</param>
		/// <param name="ypn">last derivation in last pixel (or float.MaxValue if Ynat)</param>
		/// <param name="y2">result; second derivation of the y vector</param>
		private static void _NRSpline(double[] x, double[] y, double yp1, double ypn, double[] y2)
		{
			// Same algorithm as the float overload, entirely in double; the same minimum of two
			// points applies.
			int n = x.Length;
 			int i, k;
			double p, qn, sig, un;
			double[] u=new double[n]; 
 	
			if (IsNaturalBoundaryCondition(yp1)) 
				y2[0] = u[0]=0.0;
			else {
				y2[0] = -0.5;
				u[0]= (3.0/(x[1]-x[0]))*((y[1]-y[0])/(x[1]-x[0])-yp1);
			}

			for (i=1;i<n-1;i++) {
				sig=(x[i]-x[i-1])/(x[i+1]-x[i-1]);
				p=sig*y2[i-1]+2.0;
				y2[i]=(sig-1.0)/p;
				u[i]=(y[i+1]-y[i])/(x[i+1]-x[i]) - (y[i]-y[i-1])/(x[i]-x[i-1]);
				u[i]=(6.0*u[i]/(x[i+1]-x[i-1])-sig*u[i-1])/p;
			}

			if (IsNaturalBoundaryCondition(ypn)) 
				qn = un = 0.0;
			else {
				qn=0.5;
				un = (3.0/(x[n-1]-x[n-2]))*(ypn-(y[n-1]-y[n-2])/(x[n-1]-x[n-2]));
			}
			// With a natural end, qn = un = 0 and this yields 0.
			y2[n-1]=(un-qn*u[n-2])/(qn*y2[n-2]+1.0);
			
			for (k=n-2;k>=0;k--)
				y2[k]=y2[k]*y2[k+1]+u[k];
		} /* NRSpline() */
		
		/// <summary>
		/// Checks if x is NaN or Infinite.
		/// </summary>
		/// <param name="x">the value which should be checked</param>
		/// <returns>true, if x is valid (neither NaN nor Infinite), otherwise false</returns>
		public static bool IsFinite(double x)
		{
			return !Double.IsNaN(x) && !Double.IsInfinity(x);
		}
    } /* class NaturalSplines */    
} /* namespace */
