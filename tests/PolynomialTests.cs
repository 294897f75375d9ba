/*
 * Tests the polynomial tools: least-squares fitting and its options, evaluation and derivatives,
 * monotonic fitting, finding x from y, curve generation, baseline correction and outlier removal.
 * Most fits use data generated from a known polynomial, so the expected coefficients, listed
 * constant term first, are exact. The PolynomialLeastSquares overloads share X, Y, order and two
 * leading bools. They differ in whether they take a multiplicity and whether they return a
 * mid-point scale, with the coefficients expanded about that scale. A refused fit may return true
 * with null coefficients, so both the flag and the array are checked.
 */
using System;
using NorleriaUtilities;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class PolynomialTests
    {
        /// <summary>
        /// Six evenly spaced points whose mean is 2.5.
        /// </summary>
        private static readonly double[] X = { 0, 1, 2, 3, 4, 5 };

        /// <summary>
        /// Samples y = 1 + 2x + 3x² at X, giving 1, 6, 17, 34, 57 and 86. A quadratic fit should
        /// recover {1,2,3} with no residual.
        /// </summary>
        private static double[] Quadratic()
        {
            double[] Y = new double[X.Length];
            for (int i = 0; i < X.Length; i++)
            {
                Y[i] = 1 + 2 * X[i] + 3 * X[i] * X[i];
            }
            return Y;
        }

        [Fact]
        public void PolynomialLeastSquares()
        {
            double[] Coefficients;
            // An exact fit gives SqCorr 1 and RmsError 0, and XAverage is the mean of X. The final
            // bool is true in every case here that checks those two values.
            Assert.True(BasicArrayMath.PolynomialLeastSquares(X, Quadratic(), 2, false, false, false, true,
                out double XAverage, out Coefficients, out double SqCorr, out double RmsError));
            Near(new double[] { 1, 2, 3 }, Coefficients, 1e-9);
            Assert.Equal(2.5, XAverage, 12);
            Assert.Equal(1, SqCorr, 9);
            Assert.Equal(0, RmsError, 6);

            // This overload takes a multiplicity, 1 here, after the two bools and fits the same
            // coefficients.
            Assert.True(BasicArrayMath.PolynomialLeastSquares(X, Quadratic(), 2, false, false, 1, false, false, false,
                out XAverage, out Coefficients, out SqCorr, out RmsError));
            Near(new double[] { 1, 2, 3 }, Coefficients, 1e-9);

            // y = 1 + 2x + 3x^2 written about the mid point x = 2.5
            Assert.True(BasicArrayMath.PolynomialLeastSquares(X, Quadratic(), 2, false, false, false, false,
                out XAverage, out double XMidPointScale, out Coefficients, out SqCorr, out RmsError));
            // With u = x - 2.5: 1 + 2(u+2.5) + 3(u+2.5)² = 24.75 + 17u + 3u², which is the
            // expected array.
            Assert.Equal(2.5, XMidPointScale, 12);
            Near(new double[] { 1 + 2 * 2.5 + 3 * 6.25, 2 + 6 * 2.5, 3 }, Coefficients, 1e-9);

            // Coefficients run from the constant upward: 1 + 4 + 12 = 17 and 2 + 6·2 = 14. For 1 +
            // 2x + 3x² + x³, the second derivative 6 + 6x is 18 at x = 2.
            Assert.True(BasicArrayMath.PolynomialEvaluate(new double[] { 1, 2, 3 }, 2, out double Y));
            Assert.Equal(17, Y);
            Assert.True(BasicArrayMath.Polynomial1stDerivative(new double[] { 1, 2, 3 }, 2, out Y));
            Assert.Equal(14, Y);
            Assert.True(BasicArrayMath.Polynomial2ndDerivative(new double[] { 1, 2, 3, 1 }, 2, out Y));
            Assert.Equal(18, Y);

            // x² is monotonic between 1 and 3 but not between 1 and -1, because it turns at 0.
            Assert.True(BasicArrayMath.IsMonotonic(new double[] { 0, 0, 1 }, 1, 3, 0));
            Assert.False(BasicArrayMath.IsMonotonic(new double[] { 0, 0, 1 }, 1, -1, 0));

            // A Y shorter than X fails and leaves the coefficients null, and null coefficients
            // cannot be evaluated.
            Assert.False(BasicArrayMath.PolynomialLeastSquares(X, new double[] { 1, 2 }, 2, false, false, false, false,
                out XAverage, out Coefficients, out SqCorr, out RmsError));
            Assert.Null(Coefficients);
            Assert.False(BasicArrayMath.PolynomialEvaluate(null, 1, out Y));
        }

        [Fact]
        public void LeastSquares_ThruZeroAndIncludeZero()
        {
            // y = 2x + 3x² passes through the origin, so setting the first bool returns a zero
            // constant term.
            double[] Y = new double[X.Length];
            for (int i = 0; i < X.Length; i++)
            {
                Y[i] = 2 * X[i] + 3 * X[i] * X[i];
            }
            Assert.True(BasicArrayMath.PolynomialLeastSquares(X, Y, 2, true, false, false, false,
                out double XAverage, out double[] Coefficients, out double SqCorr, out double RmsError));
            Near(new double[] { 0, 2, 3 }, Coefficients, 1e-9);

            // (1,2) and (2,3) with the origin added as a third point
            Assert.True(BasicArrayMath.PolynomialLeastSquares(new double[] { 1, 2 }, new double[] { 2, 3 }, 1, false, true, false, false,
                out XAverage, out Coefficients, out SqCorr, out RmsError));
            // A line through (0,0), (1,2), (2,3): x̄ = 1 and ȳ = 5/3. The slope is 3/2, the sum of
            // products 3 over the sum of squares 2, and the intercept is 5/3 - 3/2 = 1/6.
            Near(new double[] { 1 / 6.0, 1.5 }, Coefficients, 1e-9);
        }

        [Fact]
        public void LeastSquares_MultiplicityCountsRepeatedX()
        {
            // x takes only the values 1 and 2, each twice.
            double[] Xs = { 2, 1, 1, 2 };
            double[] Ys = { 3, 1, 3, 5 };

            // two distinct x values cannot carry a quadratic: refused, or degraded to a line
            Assert.True(BasicArrayMath.PolynomialLeastSquares(Xs, Ys, 2, false, false, 2, false, false, false,
                out double XAverage, out double[] Coefficients, out double SqCorr, out double RmsError));
            // With multiplicity 2 and the next-but-one bool false, the call returns true but gives
            // no coefficients.
            Assert.Null(Coefficients);
            Assert.True(BasicArrayMath.PolynomialLeastSquares(Xs, Ys, 2, false, false, 2, false, true, false,
                out XAverage, out Coefficients, out SqCorr, out RmsError));
            // Setting that bool gives a line through the per-x mean y values, 2 at x = 1 and 4 at
            // x = 2, so y = 0 + 2x.
            Near(new double[] { 0, 2 }, Coefficients, 1e-9);
            // The call sorts the caller's Xs in place, so pass a copy when the order matters.
            Assert.Equal(new double[] { 1, 1, 2, 2 }, Xs);
        }

        [Fact]
        public void LeastSquares_DegradeWithMidPointScale()
        {
            double[] Xs = { 1, 2, 4 };
            double[] Ys = { 1, 4, 16 };
            // Order 4 from three points of y = x². The bool after the two options, true here and
            // false below, lets the fit drop to the quadratic that three points can carry.
            Assert.True(BasicArrayMath.PolynomialLeastSquares(Xs, Ys, 4, false, false, true, false,
                out double XAverage, out double XMidPointScale, out double[] Coefficients, out double SqCorr, out double RmsError));

            // x^2 about the mid point m = 7/3: m^2 + 2m u + u^2
            double M = 7.0 / 3.0;
            // Here the scale is the mean of Xs, (1+2+4)/3 = 7/3, not the range centre 2.5.
            Assert.Equal(M, XMidPointScale, 12);
            Near(new double[] { M * M, 2 * M, 1 }, Coefficients, 1e-9);

            Assert.True(BasicArrayMath.PolynomialLeastSquares(Xs, Ys, 4, false, false, false, false,
                out XAverage, out XMidPointScale, out Coefficients, out SqCorr, out RmsError));
            // Without that bool, order 4 on three points gives null coefficients.
            Assert.Null(Coefficients);
        }

        [Fact]
        public void LeastSquares_RmsErrorAndCorrelation()
        {
            double[] Xs = { 0, 1, 2, 3 };
            double[] Ys = { 0, 1.5, 1.5, 3 };
            Assert.True(BasicArrayMath.PolynomialLeastSquares(Xs, Ys, 1, false, false, false, true,
                out double XAverage, out double[] Coefficients, out double SqCorr, out double RmsError));
            // x̄ = ȳ = 1.5, the sum of products is 4.5 and the sum of squares is 5, so the slope
            // is 0.9 and the intercept 1.5 - 1.35 = 0.15.
            Near(new double[] { 0.15, 0.9 }, Coefficients, 1e-12);
            // The residuals -0.15, 0.45, -0.45 and 0.15 square to 0.45 in total. √(0.45/4) =
            // 0.3354, so RmsError divides by the point count. SqCorr = 1 - 0.45/4.5, where 4.5 is
            // the sum of squares about ȳ.
            Assert.Equal(0.33541019662496846, RmsError, 12);
            Assert.Equal(0.9, SqCorr, 12);
        }

        [Fact]
        public void MonotonicLeastSquares_DropsOrderAndFills()
        {
            // x^3 - 8x^2 + 8x turns inside [0, 4]; its quadratic fit 1.2 - 0.6x - 2x^2 does not
            double[] Xs = { 0, 1, 2, 3, 4 };
            double[] Ys = { 0, 1, -8, -21, -32 };
            // With the ninth and tenth arguments true, the cubic, which turns inside [0, 4], is
            // dropped to a quadratic whose slope -0.6 - 4x stays negative there. A trailing zero
            // keeps four coefficients.
            Assert.True(BasicArrayMath.MonotonicLeastSquares(Xs, Ys, 3, false, false, 1, false, false, true, true, false,
                out double XAverage, out double[] Coefficients, out bool IsMonotone, out double SqCorr, out double RmsError));
            Assert.True(IsMonotone);
            Near(new double[] { 1.2, -0.6, -2, 0 }, Coefficients, 1e-9);

            // With both false, the exact cubic is kept and IsMonotone is false, yet the call still
            // returns true.
            Assert.True(BasicArrayMath.MonotonicLeastSquares(Xs, Ys, 3, false, false, 1, false, false, false, false, false,
                out XAverage, out Coefficients, out IsMonotone, out SqCorr, out RmsError));
            Assert.False(IsMonotone);
            Near(new double[] { 0, 8, -8, 1 }, Coefficients, 1e-9);

            // One y value against five x values fails.
            Assert.False(BasicArrayMath.MonotonicLeastSquares(Xs, new double[] { 1 }, 3, false, false, 1, false, false, true, true, false,
                out XAverage, out Coefficients, out IsMonotone, out SqCorr, out RmsError));
        }

        [Fact]
        public void InverseCalibration()
        {
            double[] Coefficients = { 1, 2, 3 };
            // 3x² + 2x - 16 = 0 has the roots 2 and -8/3, and the search from 1 finds 2. With the
            // bounds 0 and 1.5 neither root qualifies, so the call returns true with NaN.
            Assert.True(BasicArrayMath.PolyXGivenY(Coefficients, 17, 1, out double XValue));
            Assert.Equal(2, XValue, 9);
            Assert.True(BasicArrayMath.PolyXGivenY(Coefficients, 17, 1, 0, 1.5, out XValue));
            Assert.True(double.IsNaN(XValue));

            double[] Xs = { 1, 2, 3, 4, 5 };
            double[] Ys = { 1, 4, 9, 16, 25 };
            // From sampled points of y = x², the x for y = 9 is 3.
            Assert.True(BasicArrayMath.PolyXGivenY(Xs, Ys, 9, double.NaN, 0.1, out XValue));
            Assert.Equal(3, XValue, 6);

            // Unsorted input gives the sorted answer: 25 lies between (2,20) and (3,30), at 2.5.
            // In the second case only the segment from (1,30) to (2,10) covers 25: 1 +
            // (25-30)/(10-30) = 1.25.
            Assert.True(BasicArrayMath.PiecewiseXGivenY(new double[] { 3, 1, 2 }, new double[] { 30, 10, 20 }, 25, out XValue));
            Assert.Equal(2.5, XValue, 12);
            Assert.True(BasicArrayMath.PiecewiseXGivenY(new double[] { 1, 2, 3 }, new double[] { 30, 10, 20 }, 25, out XValue));
            Assert.Equal(1.25, XValue, 12);

            // 30 is above every y, a lone constant has no x to solve for, and null x data fails.
            Assert.False(BasicArrayMath.PiecewiseXGivenY(Xs, Ys, 30, out XValue));
            Assert.False(BasicArrayMath.PolyXGivenY(new double[] { 5 }, 1, 0, out XValue));
            Assert.False(BasicArrayMath.PolyXGivenY(null, Ys, 9, 1, 0.1, out XValue));
        }

        [Fact]
        public void PolynomialCurvesAndBaselineCorrection()
        {
            ListWithEvents<double> Line = new ListWithEvents<double> { 1, 2 };
            PolynomialCurve Curve = new PolynomialCurve();
            // Coefficients {1,2} mean y = 1 + 2x. Three points from 0 to 2 give 1, 3, 5, and the
            // explicit x values 3 and -1 give 7 and -1. The out form also returns its x grid.
            Assert.Equal(new double[] { 1, 3, 5 }, Curve.Generate(Line, 0, 2, 3));
            Assert.Equal(new double[] { 7, -1 }, Curve.Generate(Line, new double[] { 3, -1 }));
            Assert.True(Curve.Generate(Line, 0, 1, 3, out double[] XArray, out double[] YArray));
            Assert.Equal(new double[] { 0, 0.5, 1 }, XArray);
            Assert.Equal(new double[] { 1, 2, 3 }, YArray);
            Assert.True(Curve.Generate(new double[] { 1, 3 }, new double[] { 10, 30 }, 0, 4, 5, out XArray, out YArray));
            // Interpolating between (1,10) and (3,30) fills only the x values inside the data, so
            // 0 and 4 are NaN.
            Assert.Equal(new double[] { double.NaN, 10, 20, 30, double.NaN }, YArray);
            // One point cannot span a start-to-end grid, so Generate returns null.
            Assert.Null(Curve.Generate(Line, 0, 1, 1));

            // a cubic baseline under two Gaussian bands
            int N = 201;
            double[] Xs = new double[N];
            double[] Ys = new double[N];
            double[] Bands = new double[N];
            for (int i = 0; i < N; i++)
            {
                Xs[i] = 1000 + 5 * i;
                // T runs from -1 to 1 as x goes from 1000 to 2000 in steps of 5.
                double T = (Xs[i] - 1500) / 500.0;
                // Narrow bands at 1300 and 1700 leave most of the range as baseline alone.
                Bands[i] = Math.Exp(-Math.Pow((Xs[i] - 1300) / 20, 2)) + 0.6 * Math.Exp(-Math.Pow((Xs[i] - 1700) / 30, 2));
                Ys[i] = 0.5 + 0.2 * T - 0.3 * T * T + 0.1 * T * T * T + Bands[i];
            }
            // Over indices 0 to 200 with order 3, Ys is overwritten with the data minus the fitted
            // baseline, which must leave the bands.
            Assert.True(BasicArrayMath.AutoBaselineCorrect(ref Xs, ref Ys, 0, N - 1, 5, 3, 20));
            Near(Bands, Ys, 1e-6);

            double[] SubX = (double[])Xs.Clone();
            double[] SubY = (double[])Ys.Clone();
            // Start and end come in reverse. The ref arrays are replaced by indices 100 to 150, 51
            // points, beginning at Xs[100].
            Assert.True(BasicArrayMath.AutoBaselineCorrect(ref SubX, ref SubY, 150, 100, 5, 1, 5));
            Assert.Equal(51, SubY.Length);
            Assert.Equal(Xs[100], SubX[0]);
            // Index 51 lies past the end of the trimmed 51-point arrays.
            Assert.False(BasicArrayMath.AutoBaselineCorrect(ref SubX, ref SubY, 0, 51, 5, 1, 5));

            // too few points for the order: no fit, so no baseline
            double[] FewX = { 1, 2, 3 };
            double[] FewY = { 1, 2, 3 };
            Assert.False(BasicArrayMath.AutoBaselineCorrect(ref FewX, ref FewY, 0, 2, 1, 5, 3));

            double[] Rx = { 1, 2, 3 };
            double[] Ry = { 0, 5, -5 };
            // Only the middle pair is set to NaN, in both Rx and Ry.
            Assert.True(BasicArrayMath.RemoveOutliers(ref Rx, ref Ry, new double[3], 1));
            Assert.Equal(new double[] { 0, double.NaN, -5 }, Ry);
            Assert.Equal(new double[] { 1, double.NaN, 3 }, Rx);
            // A third array of length 2 does not match the three points.
            Assert.False(BasicArrayMath.RemoveOutliers(ref Rx, ref Ry, new double[2], 1));
        }
    }
}
