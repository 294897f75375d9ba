using System;

namespace BasicMathOperations
{
	/// <summary>
	/// Catmull-Rom splines helper class
	/// </summary>
	public class HermiteSplines
	{
		/// <summary>
		/// Options for Catmull-Rom spline creation to fill out-range areas.
		/// </summary>
		public enum OutOfRangeFilling
		{
			/// <summary>
			/// Can generate runtime exception out of wave main range
			/// </summary>
			NoFilling,
			/// <summary>
			/// LastValue out of the main wave range
			/// </summary>
			FillWithLastValue,
			/// <summary>
			/// Zeros out of the main wave range
			/// </summary>
			FillWithZero
		}

		/// <summary>
		/// Catmull Rom spline based on Hermite curve
		/// </summary>
		/// <remarks>
		/// Curve passes throught each knot points start and end.
		/// Source range is uniform.
		/// Destination is spline interpolated curve.
		/// Destination range can exceed the source range.
		/// </remarks>
		public static void CatmullRomSpline(double srcXleft, double srcXright, int srcOffs, int srcLength, int srcStride, double[] Ysrc,
			double dstXleft, double dstXright, int dstOffs, int dstLength, int dstStride, double[] Ydst, OutOfRangeFilling filling)
		{
			// Source knot k sits at srcXleft + k*dXsrc and is read from Ysrc[srcOffs +
			// k*srcStride]. Destination samples are laid out the same way with dstOffs and
			// dstStride.
			int Nsrc = srcLength;
			double dXsrc = (srcXright - srcXleft) / (Nsrc - 1);
			// Rejects zero or near-zero knot spacing (float.Epsilon is the smallest positive
			// float) and strides below 1.
			if ((Math.Abs(dXsrc) <= float.Epsilon) || srcStride < 1 || dstStride < 1)
			{
				throw new System.ArgumentException();
			}

			int Ndst = dstLength;
			double dXdst = (dstXright - dstXleft) / (Ndst - 1);

			int k = 0;
			double x = srcXleft;

			// Two knots give no neighbours for a cubic, so plain linear interpolation is used.
			// With NoFilling, samples at or left of srcXleft and right of the last knot are left
			// untouched.
			if (Nsrc == 2)
			{
				double y0 = Ysrc[srcOffs];
				double y1 = Ysrc[srcStride + srcOffs];

				for (int i = 0; i < Ndst; i++)
				{
					double d = dstXleft + i * dXdst;
					while ((k < 2) && (x < d))
					{	k++; x += dXsrc; }

					if (k == 0)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue)
							Ydst[i * dstStride + dstOffs] = y0;
						else if (filling == OutOfRangeFilling.FillWithZero)
							Ydst[i * dstStride + dstOffs] = 0;
					}
					else if (k == 2)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue)
							Ydst[i * dstStride + dstOffs] = y1;
						else if (filling == OutOfRangeFilling.FillWithZero)
							Ydst[i * dstStride + dstOffs] = 0;
					}
					else
					{
						// f1 in (0, 1] is the fraction of the way from the first knot to the
						// second.
						double f1 = (d - srcXleft)/dXsrc;
						Ydst[i * dstStride+dstOffs] = y0*(1 - f1) + y1*f1;
					}
				}
				return;
			}

			// from K to j knots data we calculate re-sampled form of the curve to i range
			double y = 0;
			double a = 0;
			double b = 0;
			double c = 0;
			int j = k - 1; // storage previous value of k

			for (int i = 0; i < Ndst; i++)
			{
				double tmp, tmpf0, tmpf1, tmpf2;
				double d = dstXleft + i*dXdst;
				while ((k < Nsrc) && (x < d))
				{ k++; x += dXsrc; }

				if (k == 0)
				{
					// This is reached only when d <= srcXleft. A d exactly at srcXleft gets the
					// first knot value under any filling, and with NoFilling other elements are
					// left as they were.
					if (filling == OutOfRangeFilling.FillWithLastValue || d >= srcXleft)
						Ydst[i * dstStride + dstOffs] = Ysrc[k * srcStride + srcOffs];
					else if (filling == OutOfRangeFilling.FillWithZero)
						Ydst[i * dstStride + dstOffs] = 0;
				}
				else if (k == Nsrc)
				{
					// x is summed step by step and can drift from srcXright, so samples up to
					// srcXright still take the last knot value under any filling.
					if (filling == OutOfRangeFilling.FillWithLastValue || d <= srcXright)
						Ydst[i * dstStride + dstOffs] = Ysrc[(Nsrc - 1) * srcStride + srcOffs];
					else if (filling == OutOfRangeFilling.FillWithZero)
						Ydst[i * dstStride + dstOffs] = 0;
				}
				else
				{
					// After the scan, x is the position of knot k, so t = (d - position of knot
					// k-1) / dXsrc lies in (0, 1].
					double t = (d - x + dXsrc) / dXsrc;

					// Coefficients are kept while samples stay in one segment. j starts at -1, so
					// the first interior sample always computes them.
					if (k != j) // we must recalc spline if X-position is changed more then for one step.
					{
						if (k == 1)
						{
							// A segment next to an end has no outer neighbour, so the end knot
							// value is repeated in its place.
							tmpf0 = tmpf1 = Ysrc[srcOffs];
							tmpf2 = Ysrc[srcOffs + srcStride];
							tmp = Ysrc[srcOffs + 2 * srcStride];
						}
						else if (k == Nsrc - 1)
						{
							tmpf0 = Ysrc[(k - 2)*srcStride + srcOffs];
							tmpf1 = Ysrc[(k - 1)*srcStride + srcOffs];
							tmp = tmpf2 = Ysrc[k * srcStride + srcOffs];
						}
						else
						{
							tmpf0 = Ysrc[(k - 2) * srcStride + srcOffs];
							tmpf1 = Ysrc[(k - 1) * srcStride + srcOffs];
							tmpf2 = Ysrc[k * srcStride + srcOffs];
							tmp = Ysrc[(k + 1) * srcStride + srcOffs];
						}

						y = tmpf1;
						a = -tmpf0 + tmpf2;
						// This is the Catmull-Rom polynomial doubled, then halved in the result.
						// For knots 0,1,4,9 at t 0.5, a is 4, b is 2 and c is 0, giving 1 + 1.25 =
						// 2.25. At t 1 it returns tmpf2 exactly.
						b = 2*tmpf0 - 5*tmpf1 + 4*tmpf2 - tmp;
						c = -tmpf0 + 3*tmpf1 - 3*tmpf2 + tmp;
						j = k;
					}

					Ydst[i*dstStride + dstOffs] = y + (a + (b + c*t)*t)*t/2;
				}
			}
			return;
		}

		/// <summary>
		/// Catmull spline based on Hermite curve
		/// </summary>
		/// <remarks>
		/// Curve passes throught each knot points start and end.
		/// Source range is uniform.
		/// Destination is spline interpolated curve.
		/// Destination range can exceed the source range.
		/// </remarks>
		public static void CatmullRomSpline(double srcXleft, double srcXright, int srcOffs, int srcLength, int srcStride, float[] Ysrc,
			double dstXleft, double dstXright, int dstOffs, int dstLength, int dstStride, float[] Ydst, OutOfRangeFilling filling)
		{
			int Nsrc = srcLength;
			double dXsrc = (srcXright - srcXleft) / (Nsrc - 1);
			if ((Math.Abs(dXsrc) <= float.Epsilon) || srcStride < 1 || dstStride < 1)
			{
				throw new System.ArgumentException();
			}

			int Ndst = dstLength;
			double dXdst = (dstXright - dstXleft) / (Ndst - 1);

			int k = 0;
			double x = srcXleft;

			if (Nsrc == 2)
			{
				double y0 = Ysrc[srcOffs];
				double y1 = Ysrc[srcStride + srcOffs];

				for (int i = 0; i < Ndst; i++)
				{
					double d = dstXleft + i * dXdst;
					while ((k < 2) && (x < d))
					{ k++; x += dXsrc; }

					if (k == 0)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue)
							Ydst[i * dstStride + dstOffs] = (float)y0;
						else if (filling == OutOfRangeFilling.FillWithZero)
							Ydst[i * dstStride + dstOffs] = 0;
					}
					else if (k == 2)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue)
							Ydst[i * dstStride + dstOffs] = (float)y1;
						else if (filling == OutOfRangeFilling.FillWithZero)
							Ydst[i * dstStride + dstOffs] = 0;
					}
					else
					{
						double f1 = (d - srcXleft) / dXsrc;
						Ydst[i * dstStride + dstOffs] = (float)(y0 * (1 - f1) + y1 * f1);
					}
				}
				return;
			}

			// from K to j knots data we calculate re-sampled form of the curve to i range
			double y = 0;
			double a = 0;
			double b = 0;
			double c = 0;
			int j = k - 1; // storage previous value of k

			for (int i = 0; i < Ndst; i++)
			{
				double tmp, tmpf0, tmpf1, tmpf2;
				double d = dstXleft + i * dXdst;
				while ((k < Nsrc) && (x < d))
				{ k++; x += dXsrc; }

				if (k == 0)
				{
					if (filling == OutOfRangeFilling.FillWithLastValue || d >= srcXleft)
						Ydst[i * dstStride + dstOffs] = Ysrc[k * srcStride + srcOffs];
					else if (filling == OutOfRangeFilling.FillWithZero)
						Ydst[i * dstStride + dstOffs] = 0;
				}
				else if (k == Nsrc)
				{
					if (filling == OutOfRangeFilling.FillWithLastValue || d <= srcXright)
						Ydst[i * dstStride + dstOffs] = Ysrc[(Nsrc - 1) * srcStride + srcOffs];
					else if (filling == OutOfRangeFilling.FillWithZero)
						Ydst[i * dstStride + dstOffs] = 0;
				}
				else
				{
					// The steps are the same as in the double overload. Sums stay in double and
					// each sample is rounded to float once.
					double t = (d - x + dXsrc) / dXsrc;

					if (k != j) // we must recalc spline if X-position is changed more then for one step.
					{
						if (k == 1)
						{
							tmpf0 = tmpf1 = Ysrc[srcOffs];
							tmpf2 = Ysrc[srcOffs + srcStride];
							tmp = Ysrc[srcOffs + 2 * srcStride];
						}
						else if (k == Nsrc - 1)
						{
							tmpf0 = Ysrc[(k - 2) * srcStride + srcOffs];
							tmpf1 = Ysrc[(k - 1) * srcStride + srcOffs];
							tmp = tmpf2 = Ysrc[k * srcStride + srcOffs];
						}
						else
						{
							tmpf0 = Ysrc[(k - 2) * srcStride + srcOffs];
							tmpf1 = Ysrc[(k - 1) * srcStride + srcOffs];
							tmpf2 = Ysrc[k * srcStride + srcOffs];
							tmp = Ysrc[(k + 1) * srcStride + srcOffs];
						}

						y = tmpf1;
						a = -tmpf0 + tmpf2;
						b = 2 * tmpf0 - 5 * tmpf1 + 4 * tmpf2 - tmp;
						c = -tmpf0 + 3 * tmpf1 - 3 * tmpf2 + tmp;
						j = k;
					}

					Ydst[i * dstStride + dstOffs] = (float)(y + (a + (b + c * t) * t) * t / 2);
				}
			}
			return;
		}

		/// <summary>
		/// Catmull spline based on Hermite curve
		/// </summary>
		/// <remarks>
		/// Curve passes throught each knot points start and end.
		/// Source range is defined by Xsrc wave.
		/// Destination is spline interpolated curve.
		/// Destination range can exceed the source range.
		/// </remarks>
		public static void CatmullRomSpline(double[] Xsrc, double[] Ysrc,
			double dstXstart, double dstXend, int Ndst, out double[] Ydst, OutOfRangeFilling filling)
		{
			// Xsrc and Ysrc are paired by index. Ydst is always a new array of Ndst elements.
			int Nsrc = Xsrc.Length;
			if (Nsrc != Ysrc.Length)
			{ throw new System.ArgumentException(); }

			double dXdst = (dstXend - dstXstart)/(Ndst - 1);

			int k = 0;
			// A new array starts zeroed, so samples outside the range stay 0 under both
			// FillWithZero and NoFilling.
			Ydst = new double[Ndst];

			// Linear interpolation between two knots; beyond the right knot only FillWithLastValue
			// writes a value.
			if (Nsrc == 2)
			{
				double dXsrc = Xsrc[1] - Xsrc[0];
				for (int i = 0; i < Ndst; i++)
				{
					double d = dstXstart + i * dXdst;
					while ((k < 2) && (Xsrc[k] < d))
					{ k++; }

					if (k == 0)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue || d >= Xsrc[0])
							Ydst[i] = Ysrc[0];
					}
					else if (k == 2)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue)
							Ydst[i] = Ysrc[1];
					}
					else
					{
						double f1 = (d - Xsrc[0]) / dXsrc;
						Ydst[i] = Ysrc[0] * (1 - f1) + Ysrc[1] * f1;
					}
				}
				return;
			}

			// from K to j knots data we calculate re-sampled form of the curve to i range
			int j = k - 1; // storage previous value of k
			double a = 0;
			double b = 0;
			for (int i = 0; i < Ndst; i++)
			{
				double dt = dstXstart + i*dXdst;
				// k never moves back, so this relies on Xsrc ascending and dt increasing. k stops
				// at the first knot not left of dt.
				for (; (k < Nsrc) && (Xsrc[k] < dt); k++) { ; }

				if (k == 0)
				{
					// dt can equal Xsrc[0] here, and then it gets the first value whatever the
					// filling.
					if (filling == OutOfRangeFilling.FillWithLastValue || dt >= Xsrc[0])
						Ydst[i] = Ysrc[k];
				}
				else if (k == Nsrc)
				{
					if (filling == OutOfRangeFilling.FillWithLastValue)
						Ydst[i] = Ysrc[Nsrc - 1];
				}
				else
				{
					double dx = Xsrc[k] - Xsrc[k - 1];
					double t = (dt - Xsrc[k - 1]) / dx;
					double tt = t*t;
					double ttt = tt*t;
					double f0 = 1 - 3 * tt + 2 * ttt;
					double f1 = t - 2 * tt + ttt;
					double f2 = 3*tt - 2*ttt;
					double f3 = - tt + ttt;

					if (k != j) // we must recalc spline if X-position is changed more then for one step.
					{
						if (k == 1)
						{
							// The first segment has no left neighbour, so a is the one-sided slope
							// and b averages the first two slopes. This reads index 2, which is
							// safe because two knots return earlier.
							a = (Ysrc[1] - Ysrc[0]) / (Xsrc[1] - Xsrc[0]);
							b = (Ysrc[2] - Ysrc[1]) / (2 * (Xsrc[2] - Xsrc[1])) + a / 2;
						}
						else if (k == Nsrc - 1)
						{
							// Mirror of the first segment: b is the one-sided slope of the last
							// segment and a averages the last two slopes.
							b = (Ysrc[k] - Ysrc[k - 1]) / (Xsrc[k] - Xsrc[k - 1]);
							a = (Ysrc[k - 1] - Ysrc[k - 2]) / (2 * (Xsrc[k - 1] - Xsrc[k - 2])) + b / 2;
						}
						else
						{
							// a and b are the tangents at knots k-1 and k, each the mean of the
							// slopes on either side. For X 0,1,2,3 and Y 0,1,4,9 at x 1.5, a ends
							// as 2, b as 4, and the result is 2.25.
							a = (Ysrc[k] - Ysrc[k - 1]) / (2 * (Xsrc[k] - Xsrc[k - 1]));
							// b uses a while a still holds only half the slope of segment k; the
							// left half-slope is added to a afterwards, so swapping these lines
							// changes b.
							b = (Ysrc[k + 1] - Ysrc[k]) / (2 * (Xsrc[k + 1] - Xsrc[k])) + a;
							a += (Ysrc[k - 1] - Ysrc[k - 2]) / (2 * (Xsrc[k - 1] - Xsrc[k - 2]));
						}
						j = k;
					}
					// Cubic Hermite form. The tangents are slopes per unit x, so they are scaled
					// by dx to match t, which lies in (0, 1].
					Ydst[i] = f0 * Ysrc[k - 1] + f2 * Ysrc[k] + dx * (f1 * a + f3 * b);
				}
			}
			return;
		}

		/// <summary>
		/// Catmull-Rom spline based on Hermite curve
		/// </summary>
		/// <remarks>
		/// Curve passes throught each knot points start and end.
		/// Source range is defined by Xsrc wave.
		/// Destination is spline interpolated curve.
		/// Destination range can exceed the source range.
		/// </remarks>
		public static void CatmullRomSpline(float[] Xsrc, float[] Ysrc,
			double dstXstart, double dstXend, int Ndst, out float[] Ydst, OutOfRangeFilling filling)
		{
			int Nsrc = Xsrc.Length;
			if (Nsrc != Ysrc.Length)
			{ throw new System.ArgumentException(); }

			double dXdst = (dstXend - dstXstart) / (Ndst - 1);

			int k = 0;
			Ydst = new float[Ndst];

			if (Nsrc == 2)
			{
				double dXsrc = Xsrc[1] - Xsrc[0];
				for (int i = 0; i < Ndst; i++)
				{
					double d = dstXstart + i * dXdst;
					while ((k < 2) && (Xsrc[k] < d))
					{ k++; }

					if (k == 0)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue || d >= Xsrc[0])
							Ydst[i] = Ysrc[0];
					}
					else if (k == 2)
					{
						if (filling == OutOfRangeFilling.FillWithLastValue)
							Ydst[i] = Ysrc[1];
					}
					else
					{
						double f1 = (d - Xsrc[0]) / dXsrc;
						Ydst[i] = (float)(Ysrc[0] * (1 - f1) + Ysrc[1] * f1);
					}
				}
				return;
			}

			// from K to j knots data we calculate re-sampled form of the curve to i range
			int j = k - 1; // storage previous value of k
			double a = 0;
			double b = 0;
			for (int i = 0; i < Ndst; i++)
			{
				double dt = dstXstart + i * dXdst;
				for (; (k < Nsrc) && (Xsrc[k] < dt); k++) { ; }

				if (k == 0)
				{
					if (filling == OutOfRangeFilling.FillWithLastValue || dt >= Xsrc[0])
						Ydst[i] = Ysrc[k];
				}
				else if (k == Nsrc)
				{
					if (filling == OutOfRangeFilling.FillWithLastValue)
						Ydst[i] = Ysrc[Nsrc - 1];
				}
				else
				{
					double dx = Xsrc[k] - Xsrc[k - 1];
					double t = (dt - Xsrc[k - 1]) / dx;
					double tt = t * t;
					double ttt = tt * t;
					double f0 = 1 - 3 * tt + 2 * ttt;
					double f1 = t - 2 * tt + ttt;
					double f2 = 3 * tt - 2 * ttt;
					double f3 = -tt + ttt;

					if (k != j) // we must recalc spline if X-position is changed more then for one step.
					{
						if (k == 1)
						{
							a = (Ysrc[1] - Ysrc[0]) / (Xsrc[1] - Xsrc[0]);
							// X and Y differences and their quotients are taken in float before
							// they join double arithmetic.
							b = (Ysrc[2] - Ysrc[1]) / (2f * (Xsrc[2] - Xsrc[1])) + a / 2;
						}
						else if (k == Nsrc - 1)
						{
							b = (Ysrc[k] - Ysrc[k - 1]) / (Xsrc[k] - Xsrc[k - 1]);
							a = (Ysrc[k - 1] - Ysrc[k - 2]) / (2f * (Xsrc[k - 1] - Xsrc[k - 2])) + b / 2;
						}
						else
						{
							a = (Ysrc[k] - Ysrc[k - 1]) / (2f * (Xsrc[k] - Xsrc[k - 1]));
							b = (Ysrc[k + 1] - Ysrc[k]) / (2f * (Xsrc[k + 1] - Xsrc[k])) + a;
							a += (Ysrc[k - 1] - Ysrc[k - 2]) / (2f * (Xsrc[k - 1] - Xsrc[k - 2]));
						}
						j = k;
					}
					Ydst[i] = (float)(f0 * Ysrc[k - 1] + f2 * Ysrc[k] + dx * (f1 * a + f3 * b));
				}
			}
			return;
		}

		/// <summary>
		/// Special calculation of Catmull-Rom curve segment for adding another data into Hermite curve resampled values.
		/// </summary>
		public static float CalcCatmulRomDatum(float preprev, float prev, float next, float nexnext, float t)
		{
			const float	 a = 2;
			float y = prev;
			float b = -preprev + next;
			float c = 2*preprev - 5*prev + 4*next - nexnext;
			float d = -preprev + 3*prev - 3*next + nexnext;
			// This is the same Catmull-Rom polynomial as in the resamplers: t 0 returns prev and t
			// 1 returns next.
			return y + (b + (c + d*t)*t)*t/a;
		}

		/// <summary>
		/// Special calculation of Catmull-Rom curve segment for adding another data into Hermite curve resampled values.
		/// </summary>
		public static float CalcCatmulRomDatum(int preprev, int prev, int next, int nexnext, float t)
		{
			const float	 a = 2;
			float y = prev;
			// The combinations are computed in int and only then converted to float.
			float b = -preprev + next;
			float c = 2 * preprev - 5 * prev + 4 * next - nexnext;
			float d = -preprev + 3 * prev - 3 * next + nexnext;
			return y + (b + (c + d * t) * t) * t / a;
		}
	}
}
