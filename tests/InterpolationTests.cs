/*
 * Checks four interpolation families against shared reference curves: LinearInterpolations (with
 * optional sorting of the data pairs), HermiteSplines Catmull-Rom splines, SplineInterpolate cubic
 * splines and NaturalSplines. The reference arrays Knots, Piecewise and NaturalSquare hold values
 * worked out for y = x², so several overloads (double and float, explicit or evenly spaced x,
 * given or created output, strided source and destination) are held to the same numbers. Facts
 * also pin out-of-range filling, descending output ranges, NaN handling and the inputs that return
 * false or null or throw ArgumentException.
 */
using System;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class InterpolationTests
    {
        /// <summary>
        /// Knots are unevenly spaced, which makes the straight-line result differ from a spline
        /// through the same squares.
        /// </summary>
        private static readonly double[] Knots = { 0, 1, 2, 4, 7 };

        // y = x^2 on the knots above, joined by straight lines, from -1 to 8 every 0.5
        private static readonly double[] Piecewise =
            { 0, 0, 0, 0.5, 1, 2.5, 4, 7, 10, 13, 16, 21.5, 27, 32.5, 38, 43.5, 49, 49, 49 };

        // natural cubic spline through y = x^2 at 0..4, every 0.5 (as scipy's CubicSpline gives)
        private static readonly double[] NaturalSquare =
            { 0, 0.33928571, 1, 2.23214286, 4, 6.23214286, 9, 12.33928571, 16 };

        /// <summary>
        /// Returns a new array of y = x² on Knots each time it is called.
        /// </summary>
        private static double[] Squares()
        {
            double[] Y = new double[Knots.Length];
            for (int i = 0; i < Knots.Length; i++)
            {
                Y[i] = Knots[i] * Knots[i];
            }
            return Y;
        }

        [Fact]
        public void LinearInterpolationAndSorting()
        {
            LinearInterpolations Interpolations = new LinearInterpolations();
            // Nineteen points from -1 to 8 give a step of 0.5; false leaves the data unsorted,
            // since the knots already ascend.
            Assert.True(Interpolations.LinearInterpolate(Knots, Squares(), out double[] Result, -1, 8, false, 19));
            Near(Piecewise, Result, 1e-12);

            double[] Given = new double[19];
            // The given array's length, 19, sets the number of output points.
            Assert.True(Interpolations.LinearInterpolate(Knots, Squares(), Given, -1, 8, false));
            Near(Piecewise, Given, 1e-12);

            double[] X = { 4, 0, 7, 2, 1 };
            double[] Y = { 16, 0, 49, 4, 1 };
            // With true the unordered pairs are sorted by x in place, so X ends up equal to Knots.
            Assert.True(Interpolations.LinearInterpolate(X, Y, out Result, -1, 8, true, 19));
            Near(Piecewise, Result, 1e-12);
            Assert.Equal(Knots, X);

            // Sorting by Y descending moves each X along with its Y.
            Assert.True(Interpolations.SortDataPairs(X, Y, SortTypes.Sort_YSort, SortDirections.Sort_Descending));
            Assert.Equal(new double[] { 49, 16, 4, 1, 0 }, Y);
            Assert.Equal(new double[] { 7, 4, 2, 1, 0 }, X);

            // Zero output points fail and null the result; one knot cannot define a line;
            // Sort_Same is not an accepted direction.
            Assert.False(Interpolations.LinearInterpolate(Knots, Squares(), out Result, -1, 8, false, 0));
            Assert.Null(Result);
            Assert.False(Interpolations.LinearInterpolate(new double[] { 1 }, new double[] { 1 }, new double[3], 0, 1, false));
            Assert.False(Interpolations.SortDataPairs(X, Y, SortTypes.Sort_XSort, SortDirections.Sort_Same));
        }

        [Fact]
        public void LinearInterpolation_DescendingRange()
        {
            double[] Reversed = (double[])Piecewise.Clone();
            Array.Reverse(Reversed);
            LinearInterpolations Interpolations = new LinearInterpolations();
            // From 8 down to -1 the same points come out in reverse order.
            Assert.True(Interpolations.LinearInterpolate(Knots, Squares(), out double[] Result, 8, -1, false, 19));
            Near(Reversed, Result, 1e-12);

            double[] Given = new double[19];
            Assert.True(Interpolations.LinearInterpolate(Knots, Squares(), Given, 8, -1, false));
            Near(Reversed, Given, 1e-12);
        }

        [Fact]
        public void CatmullRomSplines()
        {
            double[] Y = { 0, 1, 4, 9, 16 };
            double[] Out = new double[9];
            // Five evenly spaced knots y = x² from 0 to 4, sampled at nine points from 0 to 4.
            HermiteSplines.CatmullRomSpline(0, 4, 0, 5, 1, Y, 0, 4, 0, 9, 1, Out, HermiteSplines.OutOfRangeFilling.NoFilling);

            // knots kept, inner halves exact for a parabola, end segments use the end knot twice
            Near(new double[] { 0, 0.3125, 1, 2.25, 4, 6.25, 9, 12.8125, 16 }, Out, 1e-12);

            // beyond the knots: zeros, untouched, or the end values; the end knots themselves are kept
            double[] Wide = { -1, -1, -1, -1, -1, -1, -1 };
            // Seven destination points from -1 to 5 step 1; the first and last lie outside the
            // knots.
            HermiteSplines.CatmullRomSpline(0, 4, 0, 5, 1, Y, -1, 5, 0, 7, 1, Wide, HermiteSplines.OutOfRangeFilling.NoFilling);
            Assert.Equal(new double[] { -1, 0, 1, 4, 9, 16, -1 }, Wide);
            // These y values have end knots 2 and 3 that differ from 0, so the fills show which
            // values are copied.
            HermiteSplines.CatmullRomSpline(0, 4, 0, 5, 1, new double[] { 2, 1, 4, 9, 3 }, -1, 5, 0, 7, 1, Wide, HermiteSplines.OutOfRangeFilling.FillWithZero);
            Assert.Equal(new double[] { 0, 2, 1, 4, 9, 3, 0 }, Wide);
            HermiteSplines.CatmullRomSpline(0, 4, 0, 5, 1, new double[] { 2, 1, 4, 9, 3 }, -1, 5, 0, 7, 1, Wide, HermiteSplines.OutOfRangeFilling.FillWithLastValue);
            Assert.Equal(new double[] { 2, 2, 1, 4, 9, 3, 3 }, Wide);

            float[] FloatOut = new float[9];
            HermiteSplines.CatmullRomSpline(0, 4, 0, 5, 1, new float[] { 0, 1, 4, 9, 16 }, 0, 4, 0, 9, 1, FloatOut, HermiteSplines.OutOfRangeFilling.NoFilling);
            // Index 3 is x = 1.5, exact for a parabola: 2.25.
            Assert.Equal(2.25f, FloatOut[3], 5);

            // with x given the tangents are averaged slopes: a line is kept, ends included
            double[] Xs = { 0, 1, 3, 4, 6 };
            double[] Line = { 1, 3, 7, 9, 13 };
            // Seventeen points from -1 to 7 step 0.5; Line is y = 2x + 1 on uneven x, and points
            // outside 0 to 6 take the end values 1 and 13.
            HermiteSplines.CatmullRomSpline(Xs, Line, -1, 7, 17, out double[] Result, HermiteSplines.OutOfRangeFilling.FillWithLastValue);
            double[] Expected = new double[17];
            for (int i = 0; i < 17; i++)
            {
                Expected[i] = Math.Min(13, Math.Max(1, 2 * (-1 + 0.5 * i) + 1));
            }
            Near(Expected, Result, 1e-12);
            HermiteSplines.CatmullRomSpline(Xs, Line, -1, 7, 17, out Result, HermiteSplines.OutOfRangeFilling.FillWithZero);
            // Index 1 is x = -0.5 (zero fill), indices 2 and 14 are the end knots x = 0 and x = 6,
            // and index 15 is x = 6.5.
            Assert.Equal((0.0, 1.0, 13.0, 0.0), (Result[1], Result[2], Result[14], Result[15]));
            HermiteSplines.CatmullRomSpline(new float[] { 0, 1, 3, 4, 6 }, new float[] { 1, 3, 7, 9, 13 }, 0, 6, 5, out float[] FloatResult, HermiteSplines.OutOfRangeFilling.NoFilling);
            // Five points from 0 to 6 step 1.5 give 1, 4, 7, 10, 13 on the line.
            Near(new double[] { 1, 4, 7, 10, 13 }, Array.ConvertAll(FloatResult, v => (double)v), 1e-5);

            Assert.Equal(1.5f, HermiteSplines.CalcCatmulRomDatum(0f, 1f, 2f, 3f, 0.5f), 6);
            // Worked example: 0.5*(2*1 + (4-0)*0.5 + (0 - 5 + 16 - 9)*0.25 + (0 + 3 - 12 +
            // 9)*0.125) = 0.5*(2 + 2 + 0.5 + 0) = 2.25.
            Assert.Equal(2.25f, HermiteSplines.CalcCatmulRomDatum(0, 1, 4, 9, 0.5f), 6);

            // Five x against two y values, and a source range of zero width from 1 to 1, both
            // throw.
            Assert.Throws<ArgumentException>(() => HermiteSplines.CatmullRomSpline(Xs, new double[] { 1, 2 }, 0, 1, 2, out Result, HermiteSplines.OutOfRangeFilling.NoFilling));
            Assert.Throws<ArgumentException>(() => HermiteSplines.CatmullRomSpline(1, 1, 0, 5, 1, Y, 0, 4, 0, 9, 1, Out, HermiteSplines.OutOfRangeFilling.NoFilling));
        }

        [Fact]
        public void CatmullRom_TwoKnots()
        {
            // a destination starting past the last knot takes its value
            HermiteSplines.CatmullRomSpline(new double[] { 1, 2 }, new double[] { 10, 20 }, 2.5, 4, 4, out double[] Result, HermiteSplines.OutOfRangeFilling.FillWithLastValue);
            Assert.Equal(new double[] { 20, 20, 20, 20 }, Result);
            // Seven points from 0 to 3 step 0.5: x below 1 takes 10, x = 1.5 gives the midpoint
            // 15, and x above 2 takes 20.
            HermiteSplines.CatmullRomSpline(new float[] { 1, 2 }, new float[] { 10, 20 }, 0, 3, 7, out float[] FloatResult, HermiteSplines.OutOfRangeFilling.FillWithLastValue);
            Assert.Equal(new float[] { 10, 10, 10, 15, 20, 20, 20 }, FloatResult);
            // NoFilling leaves outside slots as created, and a new array starts at zero.
            HermiteSplines.CatmullRomSpline(new float[] { 1, 2 }, new float[] { 10, 20 }, 0, 3, 7, out FloatResult, HermiteSplines.OutOfRangeFilling.NoFilling);
            Assert.Equal(new float[] { 0, 0, 10, 15, 20, 0, 0 }, FloatResult);

            double[] Out = { -1, -1, -1, -1 };
            // Destination points are 0.5, 1.5, 2.5 and 3.5; only 1.5 lies between the knots, so
            // the zero fill leaves only 15 in place.
            HermiteSplines.CatmullRomSpline(1, 2, 0, 2, 1, new double[] { 10, 20 }, 0.5, 3.5, 0, 4, 1, Out, HermiteSplines.OutOfRangeFilling.FillWithZero);
            Assert.Equal(new double[] { 0, 15, 0, 0 }, Out);
            // Out is reused here, so only the fill changes the outside slots; it is reset before
            // the NoFilling call so untouched -1 values can be seen.
            HermiteSplines.CatmullRomSpline(1, 2, 0, 2, 1, new double[] { 10, 20 }, 0.5, 3.5, 0, 4, 1, Out, HermiteSplines.OutOfRangeFilling.FillWithLastValue);
            Assert.Equal(new double[] { 10, 15, 20, 20 }, Out);
            Out = new double[] { -1, -1, -1, -1 };
            HermiteSplines.CatmullRomSpline(1, 2, 0, 2, 1, new double[] { 10, 20 }, 0.5, 3.5, 0, 4, 1, Out, HermiteSplines.OutOfRangeFilling.NoFilling);
            Assert.Equal(new double[] { -1, 15, -1, -1 }, Out);
        }

        [Fact]
        public void CubicSplineInterpolation()
        {
            double[] Squares = { 0, 1, 4, 9, 16 };
            // Nine outputs every 0.5 from 0 match NaturalSquare, and both entry points must give
            // them.
            Near(NaturalSquare, SplineInterpolate.Interpolate(Squares, 0, 1, 0, 0.5, 9), 1e-8);
            Near(NaturalSquare, SplineInterpolate.OneDimInterpolate(Squares, 0, 1, 0, 0.5, 9), 1e-8);

            // with the true second derivative a segment of x^2 is exact
            Assert.Equal(0.25, SplineInterpolate.Splint(0.5, 0, 1, 0, 1, 2, 2), 12);
            Assert.True(double.IsNaN(SplineInterpolate.Splint(0.5, 1, 1, 0, 1, 2, 2)));

            // Changing the third argument from 1 to 0, or giving only two values, makes
            // Interpolate return null.
            Assert.Null(SplineInterpolate.Interpolate(Squares, 0, 0, 0, 0.5, 9));
            Assert.Null(SplineInterpolate.Interpolate(new double[] { 1, 2 }, 0, 1, 0, 0.5, 3));
        }

        [Fact]
        public void CubicSpline_NaNMarksItsSegments()
        {
            double[] Data = { 0, 1, double.NaN, 9, 16, 25 };
            // Six outputs every 1 from 0 line up with the knots.
            double[] Result = SplineInterpolate.Interpolate(Data, 0, 1, 0, 1, 6);
            Assert.Equal(0, Result[0]);
            // The knot at x = 1 also comes out NaN, not 1, so the NaN reaches the point before it
            // as well; x = 0, 3 and 4 keep their values.
            Assert.True(double.IsNaN(Result[1]) && double.IsNaN(Result[2]));
            Assert.Equal(9, Result[3], 12);
            Assert.Equal(16, Result[4], 12);
        }

        [Fact]
        public void NaturalCubicSplines()
        {
            double[] X = { 0, 1, 2, 3, 4 };
            double[] Y = { 0, 1, 4, 9, 16 };
            // Explicit x knots and the evenly spaced overload from 0 to 4 must agree with
            // NaturalSquare; the float versions are checked at single points.
            NaturalSplines.CubicNaturSpline(X, Y, 0, 4, 9, out double[] Result);
            Near(NaturalSquare, Result, 1e-8);
            NaturalSplines.CubicNaturSpline(0, 4, Y, 0, 4, 9, out Result);
            Near(NaturalSquare, Result, 1e-8);
            NaturalSplines.CubicNaturSpline(new float[] { 0, 1, 2, 3, 4 }, new float[] { 0, 1, 4, 9, 16 }, 0, 4, 9, out float[] FloatResult);
            Assert.Equal(0.33928571f, FloatResult[1], 5);
            NaturalSplines.CubicNaturSpline(0, 4, new float[] { 0, 1, 4, 9, 16 }, 0, 4, 9, out FloatResult);
            Assert.Equal(12.33928571f, FloatResult[7], 4);

            // given end slopes 0 and 8 the spline is x^2 itself; outside the knots it holds the end value
            double[] Clamped = new double[7];
            // 0 and 8 are the true slopes of x² at 0 and 4, so the clamped spline is x² exactly;
            // -1 and 5 lie outside and hold 0 and 16.
            NaturalSplines.CubicNaturSpline(X, Y, -1, 5, Clamped, 0, 8);
            Near(new double[] { 0, 0, 1, 4, 9, 16, 16 }, Clamped, 1e-12);
            double[] Half = new double[3];
            NaturalSplines.CubicNaturSpline(X, Y, 0.5, 2.5, Half, 0, 8);
            Near(new double[] { 0.25, 2.25, 6.25 }, Half, 1e-12);
            float[] FloatHalf = new float[3];
            NaturalSplines.CubicNaturSpline(new float[] { 0, 1, 2, 3, 4 }, new float[] { 0, 1, 4, 9, 16 }, 0.5, 2.5, FloatHalf, 0f, 8f);
            Near(new double[] { 0.25, 2.25, 6.25 }, Array.ConvertAll(FloatHalf, v => (double)v), 1e-5);
            double[] One = new double[1];
            // A one-slot destination takes the value at its start, 2.5² = 6.25.
            NaturalSplines.CubicNaturSpline(X, Y, 2.5, 3.5, One, 0, 8);
            Assert.Equal(6.25, One[0], 12);
            float[] FloatOne = new float[1];
            NaturalSplines.CubicNaturSpline(new float[] { 0, 1, 2, 3, 4 }, new float[] { 0, 1, 4, 9, 16 }, 2.5, 3.5, FloatOne, 0f, 8f);
            Assert.Equal(6.25f, FloatOne[0], 5);

            Assert.True(NaturalSplines.IsFinite(1e300));
            Assert.False(NaturalSplines.IsFinite(double.NaN));
            // Mismatched x and y lengths, or a single y value, throw.
            Assert.Throws<ArgumentException>(() => NaturalSplines.CubicNaturSpline(X, new double[] { 1, 2 }, 0, 4, 9, out Result));
            Assert.Throws<ArgumentException>(() => NaturalSplines.CubicNaturSpline(0, 4, new double[] { 1 }, 0, 4, 9, out Result));
        }

        [Fact]
        public void NaturalSpline_Strides()
        {
            // every second source value is padding; results go to every second slot
            double[] Interleaved = { 0, -7, 1, -7, 4, -7, 9, -7, 16, -7 };
            // Plain is the same data without the padding.
            double[] Plain = { 0, 1, 4, 9, 16 };
            double[] Expected = new double[18];
            for (int i = 0; i < 9; i++)
            {
                Expected[2 * i] = NaturalSquare[i];
            }

            double[] Both = new double[18];
            // double.MaxValue for both end slopes gives the natural spline values; with a
            // destination stride of 2 only even slots are written, so odd slots stay 0 as in
            // Expected.
            NaturalSplines.CubicNaturSpline(0, 4, 0, 2, Interleaved, 0, 4, 0, 2, Both, double.MaxValue, double.MaxValue);
            Near(Expected, Both, 1e-8);
            double[] DestinationOnly = new double[18];
            NaturalSplines.CubicNaturSpline(0, 4, 0, 1, Plain, 0, 4, 0, 2, DestinationOnly, double.MaxValue, double.MaxValue);
            Near(Expected, DestinationOnly, 1e-8);
            double[] SourceOnly = new double[9];
            NaturalSplines.CubicNaturSpline(0, 4, 0, 2, Interleaved, 0, 4, 0, 1, SourceOnly, double.MaxValue, double.MaxValue);
            Near(NaturalSquare, SourceOnly, 1e-8);

            float[] FloatBoth = new float[18];
            NaturalSplines.CubicNaturSpline(0, 4, 0, 2, new float[] { 0, -7, 1, -7, 4, -7, 9, -7, 16, -7 }, 0, 4, 0, 2, FloatBoth, float.MaxValue, float.MaxValue);
            Assert.Equal(2.23214286f, FloatBoth[6], 5);
            Assert.Equal(0f, FloatBoth[7]);

            // the offsets pick the second value of each source pair and the second slot of each result pair
            double[] Shifted = new double[18];
            NaturalSplines.CubicNaturSpline(0, 4, 1, 2, new double[] { -7, 0, -7, 1, -7, 4, -7, 9, -7, 16 }, 0, 4, 1, 2, Shifted, double.MaxValue, double.MaxValue);
            // Offset 1 shifts the whole result by one slot, so Shifted[1..] lines up with the
            // first 17 expected values and Shifted[0] is never written.
            Near(Expected[..17], Shifted[1..], 1e-8);
            Assert.Equal(0, Shifted[0]);
            float[] FloatShifted = new float[18];
            NaturalSplines.CubicNaturSpline(0, 4, 1, 2, new float[] { -7, 0, -7, 1, -7, 4, -7, 9, -7, 16 }, 0, 4, 1, 2, FloatShifted, float.MaxValue, float.MaxValue);
            Assert.Equal(2.23214286f, FloatShifted[7], 5);
            Assert.Equal(0f, FloatShifted[6]);
        }
    }
}
