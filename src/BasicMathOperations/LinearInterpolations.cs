using System;

namespace BasicMathOperations
{
	public class LinearInterpolations
	{
		//----------------------------------------------
		//  CLASS CONSTRUCTOR/DESTRUCTOR
		//----------------------------------------------

		public LinearInterpolations()
		{
		}

		//----------------------------------------------
		//  PUBLIC CLASS METHODS
		//----------------------------------------------

		public bool LinearInterpolate(double[] LeftArray, int LeftStart, int LeftEnd, double[] RightArray, int RightStart, int RightEnd, out double DotProduct)
		{
		// Calculate dot product of the two arrays from index LeftStart to LeftEnd and from index RightStart to RighEnd

			bool Return = false;
			int i = 0;
			int Length = 0;
			int Left_Length;
			int Right_Length;

			Left_Length = LeftArray.GetLength(0);
			Right_Length = RightArray.GetLength(0);

			// NOTE: They'll be the same length

			DotProduct = 0;

			// Both ranges must lie inside their arrays and span the same count, otherwise the
			// result is false with DotProduct 0. Reversed bounds are only swapped, so both ranges
			// are still walked low to high. Start == End gives a single product.
			if (LeftStart >= 0 && LeftEnd >= 0 && LeftStart < Left_Length && LeftEnd < Left_Length && RightStart >= 0 && RightEnd >= 0 && RightStart < Right_Length && RightEnd < Right_Length && Math.Abs(LeftStart - LeftEnd) == Math.Abs(RightStart - RightEnd))
			{
				// Swap start and ends if necessary

				if (LeftStart > LeftEnd)
				{
					int FlipToggle = LeftStart;
					LeftStart = LeftEnd;
					LeftEnd = FlipToggle;
				}

				if (RightStart > RightEnd)
				{
					int FlipToggle = RightStart;
					RightStart = RightEnd;
					RightEnd = FlipToggle;
				}

				// Calc range for calculation of dot product

				Length = LeftEnd - LeftStart + 1;

				// Calc dot product

				for (i = 0; i < Length; i++)
					DotProduct += LeftArray[LeftStart + i] * RightArray[RightStart + i];
				Return = true;
			}

			return Return;
		}

		/// <summary>
		/// Resamples Y(X) at NumberOfPoints evenly spaced frequencies from StartFreq to EndFreq. X
		/// must be ascending. With SortData set, both arrays are sorted in place, which changes the
		/// caller's data. Frequencies at or outside the X range take the nearest end Y. A single
		/// point is taken at StartFreq.
		/// </summary>
		public bool LinearInterpolate(double[] XDataArray, double[] YDataArray, out double[] ResultArray, double StartFreq, double EndFreq, bool SortData, int NumberOfPoints)
		{
		// Calls LinearInterpolate to interpolate array XArray based on ArrayY, between points StartFreq and EndFreq

			bool Return = false;
			double FreqSpacing = 0.0;
			double tempFreq = -1.0;
			double midTemp = -1.0;
			double highTemp = -1.0;
			double lowTemp = -1.0;
			double gotValue1 = -1.0;
			double gotValue2 = -1.0;
			double ratio = 1;
			double tempMag = -1.0;
			double newMag = -1.0;
			int XLength = 0;
			int MidHigh = 0;
			int Low = 0;
			int Mid = 0;

			ResultArray = null;
			if (NumberOfPoints > 0 && XDataArray.Length > 1 && YDataArray.Length > 1)
			{
				// Jump into it...

				Return = true;
				ResultArray = new double[NumberOfPoints];
				XLength = XDataArray.Length;

				// Sort arrays first!

				if (SortData)
					Return = SortDataPairs(XDataArray, YDataArray, SortTypes.Sort_XSort, SortDirections.Sort_Ascending);

				// Get frequency spacing

				if(NumberOfPoints > 1)
					FreqSpacing = (EndFreq - StartFreq) / (NumberOfPoints - 1);

				tempFreq = StartFreq;
				double k = XDataArray[0];
				gotValue1 = k;
				highTemp = k;
				midTemp = k;
				lowTemp = k;
				tempMag = YDataArray[0];
				double HighFreq = XDataArray[XLength - 1];
				double HighMag = YDataArray[XLength - 1];
				MidHigh = 0;
				Mid = 1;
				// Starting highTemp below X[0] keeps the restart test false for the first interior
				// point, so the search goes forward from Mid = 1.
				highTemp -= 100.0;
				gotValue2 = -1;
				ratio = 1.0;
				for (int i = 0; i < NumberOfPoints; i++)
				{
					tempFreq = FreqSpacing * i;
					tempFreq += StartFreq;
					if (tempFreq <= gotValue1)
						newMag = tempMag;
					else if (tempFreq >= HighFreq)
						newMag = HighMag;
					else
					{
						// The cached bracket [X[MidHigh], X[Mid]) is reused while the frequency
						// stays inside it. A lower frequency restarts the search at the first
						// interval. A higher one scans forward, and the scan stops before the last
						// X because the frequency is below HighFreq.
						if (tempFreq < highTemp || tempFreq >= midTemp)
						{
							if (tempFreq < highTemp)
							{
								MidHigh = 0;
								Mid = 1;
							}
							gotValue2 = 0;
							while (tempFreq >= XDataArray[Mid] && gotValue2 < XLength)
							{
								gotValue2++;
								MidHigh++;
								Mid++;
							}
							highTemp = XDataArray[MidHigh];
							midTemp = XDataArray[Mid];
							ratio = midTemp - highTemp;
						}
						if (ratio.CompareTo(0.0) == 0)
							ratio = double.NaN;
						// lowTemp is the weight on Y[MidHigh]. Example: X 1 and 3, Y 10 and 20,
						// frequency 2 gives weight 0.5 and result 15. A zero-width bracket makes
						// that point NaN.
						lowTemp = (XDataArray[Mid] - tempFreq) / ratio;
						newMag = lowTemp * YDataArray[MidHigh] + (1 - lowTemp) * YDataArray[Mid];
					}
					ResultArray[Low] = newMag;
					Low++;
				}
			}
			return Return;
		}

		/// <summary>
		/// Same resampling, but the point count is taken from ResultArray's length and the results
		/// are written into it.
		/// </summary>
		public bool LinearInterpolate(double[] XDataArray, double[] YDataArray, double[] ResultArray, double StartFreq, double EndFreq, bool SortData)
		{
		// Calls LinearInterpolate to interpolate array XArray based on ArrayY, between points StartFreq and EndFreq

			bool Return = false;
			int ResultLength = 0,
					XDataLength = 0,
					YDataLength = 0,
					i = 0,
					Mid = 0,
					MidHigh = 0;
			double FreqSpacing,
					tempFreq = -1,
					midTemp = -1,
					highTemp = -1,
					lowTemp = -1,
					gotValue1 = -1,
					gotValue2 = -1,
					ratio = 1,
					HighFreq;

			// Get lengths from input matrices to double check user input

			XDataLength = XDataArray.GetLength(0);
			YDataLength = YDataArray.GetLength(0);
			ResultLength = ResultArray.GetLength(0);

			if (ResultLength > 0 && XDataLength > 1)
			{
				// Jump into things

				Return = true;

				// Sort arrays first!

				if (SortData)
					Return = SortDataPairs(XDataArray, YDataArray, SortTypes.Sort_XSort, SortDirections.Sort_Ascending);

				// Get spacing

				if (ResultLength == 1)
					FreqSpacing = 0;
				else
					FreqSpacing = (EndFreq - StartFreq) / ((long) ResultLength - 1);

				tempFreq = StartFreq;
				int j = 0;
				double k = XDataArray[j];
				gotValue1 = k;
				highTemp = k;
				midTemp = k;
				lowTemp = k;
				double tempMag = YDataArray[j];
				j = XDataLength - 1;
				HighFreq = XDataArray[j];
				double HighMag = YDataArray[j];
				MidHigh = 0;
				Mid = 1;
				highTemp -= 100;
				gotValue2 = -1;
				ratio = 1;
				for (i = 0; i < ResultLength; i++)
				{
					tempFreq = FreqSpacing * i;
					tempFreq += StartFreq;

					double newMag;

					if (tempFreq <= gotValue1)
						newMag = tempMag;
					else if (tempFreq >= HighFreq)
						newMag = HighMag;
					else
					{
						if (tempFreq < highTemp || tempFreq >= midTemp)
						{
							if (tempFreq < highTemp)
							{
								MidHigh = 0;
								Mid = 1;
							}
							gotValue2 = 0;
							while (tempFreq >= XDataArray[Mid] && gotValue2 < XDataLength)
							{
								gotValue2++;
								MidHigh++;
								Mid++;
							}
							highTemp = XDataArray[MidHigh];
							midTemp = XDataArray[Mid];
							ratio = midTemp - highTemp;
						}

						// Here a zero-width bracket uses a tiny positive divisor instead of the
						// NaN used in the overload above.
						if (ratio.CompareTo(0.0) == 0)
							ratio = 1.6e-322;
						lowTemp = (XDataArray[Mid] - tempFreq) / ratio;
						newMag = lowTemp * YDataArray[MidHigh] + (1 - lowTemp) * YDataArray[Mid];
					}
					ResultArray[i] = newMag;
				}
			}
			return Return;
		}

		/// <summary>
		/// Exchange sort, O(n²), that moves X and Y together so pairs stay matched; both arrays
		/// change in place. YDataArray must be at least as long as X. Ties are never swapped with
		/// each other, but the order is not stable, and NaN keys never move. An empty X, or an
		/// unknown type or direction, returns false and leaves the arrays untouched.
		/// </summary>
		public bool SortDataPairs(double[] XDataArray, double[] YDataArray, SortTypes SortType, SortDirections SortDirection)
		{
		// Sort pairs of data points according to either the magnitude of XArray or YArray, and
		// sort them in either ascending or descending order

			bool Return = false;
			bool Success = false;
			double indexTemp = 0;
			int XDataLength = 0,
					YDataLength = 0,
					i = 0,
					j = 0,
					endCheck = 0;

			// Get lengths from input matrices to double check user input

			XDataLength = XDataArray.GetLength(0);
			YDataLength = YDataArray.GetLength(0);

			// Check if value is ascending or descending, and if it's to
			// be sorted by the magnitude of X or Y array

			if (SortType == SortTypes.Sort_XSort || SortType == SortTypes.Sort_YSort)
			{
				if (SortDirection == SortDirections.Sort_Ascending || SortDirection == SortDirections.Sort_Descending)
				{
					endCheck = XDataLength;

					if (endCheck > 0)
					{
						Return = true;

						// Loop through array checking arrays index-by-index

						for (i = 0; i < endCheck - 1; i++)
						{
							for (j = i; j < endCheck; j++)
							{
								Success = false;
								switch (SortType)
								{
									case SortTypes.Sort_XSort: // Will check on X values to determine which order to sort by
										Success = CheckValues(XDataArray[j], XDataArray[i], SortDirection);
										break;
									case SortTypes.Sort_YSort: // Will check on Y values to determine which order to sort by
										Success = CheckValues(YDataArray[j], YDataArray[i], SortDirection);
										break;
								}
								if (Success)
								{
									indexTemp = XDataArray[i];    // Old value
									XDataArray[i] = XDataArray[j];  // Sort XArray
									XDataArray[j] = indexTemp;    // Sort XArray

									indexTemp = YDataArray[i];    // Old value
									YDataArray[i] = YDataArray[j];  // Sort YArray
									YDataArray[j] = indexTemp;    // Sort YArray
								}
							}
						}
					}
				}
			}
			return Return;
		}

		//----------------------------------------------
		// PRIVATE CLASS METHODS
		//----------------------------------------------

		private bool CheckValues(double Value1, double Value2, SortDirections SortDirection)
		{
			// True when Value1 belongs before Value2 in the given direction. The comparison is
			// strict, so ties give false.
			bool Return = false;

			if (SortDirection == SortDirections.Sort_Ascending)
				Return = (Value1 < Value2) ? true : false;
			else if (SortDirection == SortDirections.Sort_Descending)
				Return = (Value1 > Value2) ? true : false;
			return Return;
		}
	}

}
