/*
 * Exercises the static array routines of BasicArrayMath, plus one range overload of
 * LinearInterpolations, through xUnit facts that build small arrays, call a routine and compare
 * against hand-worked results. Most routines report success as a bool and hand results back
 * through out parameters or by changing the passed array in place. Most facts also check the false
 * cases: null input, mismatched lengths, indices past the end, or widths and orders that cannot
 * work. Inputs are reused across consecutive calls within a fact, so later expected values depend
 * on earlier in-place changes. Near from Assertions is used where floating-point error needs a
 * tolerance.
 */
using System;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class ArrayMathTests
    {
        [Fact]
        public void ArrayEditing()
        {
            // Data is only read by the out-parameter calls below; Extract, DeleteElements and
            // Replace later still see the values 1 through 5.
            double[] Data = { 1, 2, 3, 4, 5 };
            double[] Result;

            // Two zeros are inserted before index 1, so the three values become five: 1, then the
            // zeros, then 2 and 3.
            Assert.True(BasicArrayMath.AddArrayColumns(new double[] { 1, 2, 3 }, 1, 2, out Result));
            Assert.Equal(new double[] { 1, 0, 0, 2, 3 }, Result);
            // Two elements starting at index 1 (the values 2 and 3) are removed, leaving 1, 4, 5.
            Assert.True(BasicArrayMath.DeleteArrayColumns(Data, 1, 2, out Result));
            Assert.Equal(new double[] { 1, 4, 5 }, Result);
            // A count of 9 from index 3 reaches past the end; the expected result shows it is cut
            // at the end, removing only 4 and 5 rather than failing.
            Assert.True(BasicArrayMath.DeleteArrayColumns(Data, 3, 9, out Result));
            Assert.Equal(new double[] { 1, 2, 3 }, Result);
            // Index 3 equals the length, so inserting there appends 9.
            Assert.True(BasicArrayMath.Insert(new double[] { 1, 2, 3 }, 9, 3, out Result));
            Assert.Equal(new double[] { 1, 2, 3, 9 }, Result);
            Assert.True(BasicArrayMath.Insert(new double[] { 1, 2, 3 }, new double[] { 7, 8 }, 1, out Result));
            Assert.Equal(new double[] { 1, 7, 8, 2, 3 }, Result);
            // Here the count comes before the start index: three values from index 1 give 2, 3, 4.
            Assert.True(BasicArrayMath.Extract(Data, 3, 1, out Result));
            Assert.Equal(new double[] { 2, 3, 4 }, Result);
            // Unlike DeleteArrayColumns, the two numbers act as an inclusive index range: indices
            // 1 through 3 go, leaving 1 and 5.
            Assert.True(BasicArrayMath.DeleteElements(Data, 1, 3, out Result));
            Assert.Equal(new double[] { 1, 5 }, Result);

            double[] Target = new double[5];
            // The values 2 and 3 from Data (indices 1 and 2) are written into the existing Target
            // from index 3; the rest of Target keeps its zeros.
            Assert.True(BasicArrayMath.Replace(Data, 1, 2, Target, 3));
            Assert.Equal(new double[] { 0, 0, 0, 2, 3 }, Target);
            // Target is changed in place: indices 2 to 4 become 7, while indices 0 and 1 keep
            // their zeros.
            Assert.True(BasicArrayMath.FillArrayWithAConstant(Target, 4, 2, 7));
            Assert.Equal(new double[] { 0, 0, 7, 7, 7 }, Target);
            // The overload without indices fills the whole array.
            Assert.True(BasicArrayMath.FillArrayWithAConstant(Target, -1));
            Assert.Equal(new double[] { -1, -1, -1, -1, -1 }, Target);
            // A count of zero is not an error: both calls succeed and return a result equal to the
            // input.
            Assert.True(BasicArrayMath.AddArrayColumns(Data, 2, 0, out Result));
            Assert.Equal(Data, Result);
            Assert.True(BasicArrayMath.DeleteArrayColumns(Data, 2, 0, out Result));
            Assert.Equal(Data, Result);

            // Count 1 from index 5 starts past the last index of a five-element array, so the call
            // fails and Result is set to null instead of keeping the previous result.
            Assert.False(BasicArrayMath.Extract(Data, 1, 5, out Result));
            Assert.Null(Result);
            // Index 6 is beyond the append position 5 and is rejected.
            Assert.False(BasicArrayMath.AddArrayColumns(Data, 6, 1, out Result));
            Assert.False(BasicArrayMath.Insert(null, 1, 0, out Result));
            // Read as an inclusive range like DeleteElements, indices 0 to 1 are two values, which
            // do not fit from index 4 of the five-element Target, so false is expected.
            Assert.False(BasicArrayMath.Replace(Data, 0, 1, Target, 4));
        }

        [Fact]
        public void ArrayArithmetic()
        {
            // A is changed in place by each of the four calls, so the expected result follows the
            // chain: 1,2,3 plus 1 is 2,3,4; times 3 is 6,9,12; minus 2 is 4,7,10; halved is 2,
            // 3.5, 5.
            double[] A = { 1, 2, 3 };
            Assert.True(BasicArrayMath.AddConstantToArray(A, 1));
            Assert.True(BasicArrayMath.MultiplyArrayByConstant(A, 3));
            Assert.True(BasicArrayMath.SubtractConstantFromArray(A, 2));
            Assert.True(BasicArrayMath.DivideArrayByConstant(A, 2));
            Assert.Equal(new double[] { 2, 3.5, 5 }, A);
            // Division by zero is reported as a failure.
            Assert.False(BasicArrayMath.DivideArrayByConstant(A, 0));

            double[] X = { 4, 6, 8 };
            double[] Y = { 1, 2, 4 };
            double[] R;
            // Each of these four calls builds a new element-wise result from X and Y; for example,
            // 8 divided by 4 gives the last 2 of the quotient.
            Assert.True(BasicArrayMath.AddArrays(X, Y, out R));
            Assert.Equal(new double[] { 5, 8, 12 }, R);
            Assert.True(BasicArrayMath.SubtractArrays(X, Y, out R));
            Assert.Equal(new double[] { 3, 4, 4 }, R);
            Assert.True(BasicArrayMath.MultiplyArrays(X, Y, out R));
            Assert.Equal(new double[] { 4, 12, 32 }, R);
            Assert.True(BasicArrayMath.DivideArrays(X, Y, out R));
            Assert.Equal(new double[] { 4, 3, 2 }, R);
            // This overload writes into a caller-supplied array, so R must have the right length
            // first; the result is X minus 2 times Y: 4-2, 6-4, 8-8.
            R = new double[3];
            Assert.True(BasicArrayMath.SubtractScaledArrays(X, Y, R, 2));
            Assert.Equal(new double[] { 2, 2, 0 }, R);

            // InPlace is overwritten by every call: adding Y gives 2,3,5 and multiplying by Y
            // gives 2,6,20; dividing by Y restores 2,3,5, and subtracting half of Y gives 1.5, 2,
            // 3.
            double[] InPlace = { 1, 1, 1 };
            Assert.True(BasicArrayMath.AddArrayInPlace(InPlace, Y));
            Assert.True(BasicArrayMath.MultiplyArrays(InPlace, Y));
            Assert.Equal(new double[] { 2, 6, 20 }, InPlace);
            Assert.True(BasicArrayMath.DivideArrays(InPlace, Y));
            Assert.True(BasicArrayMath.SubtractScaledArrays(InPlace, Y, 0.5));
            Assert.Equal(new double[] { 1.5, 2, 3 }, InPlace);
            // Each element is divided by its partner and multiplied by 10: 1.5/3, 2/4 and 3/6 are
            // all 0.5, so every result is 5.
            Assert.True(BasicArrayMath.DivideAndScaleArray(InPlace, new double[] { 3, 4, 6 }, 10));
            Assert.Equal(new double[] { 5, 5, 5 }, InPlace);

            // Lengths 3 and 1 differ; on failure the out array is set to null.
            Assert.False(BasicArrayMath.AddArrays(X, new double[] { 1 }, out R));
            Assert.Null(R);
        }

        [Fact]
        public void SubtractScaledArrays_Ranges()
        {
            double[] A = { 10, 20, 30, 40 };
            double[] B = { 1, 2, 3, 4 };
            double[] R = new double[2];

            // reversed indices are put in order; the result is written from index 0
            Assert.True(BasicArrayMath.SubtractScaledArrays(A, 3, 2, B, 0, 1, R, 10));
            // A's indices 2 and 3 give 30 and 40, and B's indices 0 and 1 give 1 and 2; 30 - 10*1
            // and 40 - 10*2 both equal 20.
            Assert.Equal(new double[] { 20, 20 }, R);
            // Without a result array the difference lands in A's own range: 10 - 2*3 = 4 and 20 -
            // 2*4 = 12, with indices 2 and 3 left alone.
            Assert.True(BasicArrayMath.SubtractScaledArrays(A, 0, 1, B, 2, 3, 2));
            Assert.Equal(new double[] { 4, 12, 30, 40 }, A);

            // Ranges of three and two values do not match in length.
            Assert.False(BasicArrayMath.SubtractScaledArrays(A, 0, 2, B, 0, 1, R, 1));
            // Both ranges hold three values, but index 4 lies past the end of the four-element A.
            Assert.False(BasicArrayMath.SubtractScaledArrays(A, 2, 4, B, 0, 2, 1));
        }

        [Fact]
        public void DivideArrays_InPlaceLeavesZeroOverZero()
        {
            // 0 divided by 0 is expected to stay 0 instead of becoming NaN, while 6/3 becomes 2 as
            // usual.
            double[] A = { 0, 6 };
            Assert.True(BasicArrayMath.DivideArrays(A, new double[] { 0, 3 }));
            Assert.Equal(new double[] { 0, 2 }, A);
        }

        [Fact]
        public void ArrayStatisticsAndNoise()
        {
            // Worked values: the sum is 40 and the mean 5; the squared deviations 9,1,1,1,0,0,4,16
            // add to 32, and the expected variance 32/7 divides by n-1, not n.
            double[] Data = { 2, 4, 4, 4, 5, 5, 7, 9 };
            Assert.True(BasicArrayMath.MinMax(Data, out double Min, out double Max, out int MinIndex, out int MaxIndex));
            Assert.Equal((2.0, 9.0, 0, 7), (Min, Max, MinIndex, MaxIndex));
            Assert.True(BasicArrayMath.Sum(Data, out double Total));
            Assert.Equal(40, Total);
            Assert.True(BasicArrayMath.Mean(Data, out double Average));
            Assert.Equal(5, Average);
            Assert.True(BasicArrayMath.Variance(Data, out double Var));
            Assert.Equal(32.0 / 7.0, Var, 12);
            Assert.True(BasicArrayMath.StandardDeviation(Data, out double Std));
            Assert.Equal(Math.Sqrt(32.0 / 7.0), Std, 12);
            // Indices 6 to 7 hold 7 and 9, whose mean is 8.
            Assert.True(BasicArrayMath.Mean(Data, 6, 7, out Average));
            Assert.Equal(8, Average);

            // A square wave of plus and minus 1 has RMS 1 and peak-to-peak 2; the false argument
            // keeps any slope, as the line in the next fact shows.
            double[] Square = { 1, -1, 1, -1 };
            Assert.Equal(1, BasicArrayMath.RMSNoise(Square, false), 12);
            Assert.Equal(2, BasicArrayMath.PPNoise(Square, false), 12);

            // Index 8 is one past the end of the eight values.
            Assert.False(BasicArrayMath.Sum(Data, 0, 8, out Total));
            Assert.False(BasicArrayMath.MinMax(null, out Min, out Max, out MinIndex, out MaxIndex));
            // RMSNoise signals null input by returning 0 rather than a flag.
            Assert.Equal(0, BasicArrayMath.RMSNoise(null, false));
        }

        [Fact]
        public void Statistics_SkipNaNAndRemoveSlope()
        {
            // The NaN is skipped rather than spread: min -1 is at index 2, max 8 at index 3, the
            // sum is 3 - 1 + 8 = 10, and the mean divides by the three real values.
            double[] Data = { 3, double.NaN, -1, 8 };
            Assert.True(BasicArrayMath.MinMax(Data, out double Min, out double Max, out int MinIndex, out int MaxIndex));
            Assert.Equal((-1.0, 8.0, 2, 3), (Min, Max, MinIndex, MaxIndex));
            Assert.True(BasicArrayMath.Sum(Data, out double Total));
            Assert.Equal(10, Total);
            Assert.True(BasicArrayMath.Mean(Data, out double Average));
            Assert.Equal(10 / 3.0, Average, 12);
            // With only NaN there is no minimum or maximum to report.
            Assert.False(BasicArrayMath.MinMax(new double[] { double.NaN }, out Min, out Max, out MinIndex, out MaxIndex));

            // Line rises by 2 per point; with slope removal (true) both noise measures are 0, and
            // without it peak-to-peak is 11 - 3 = 8.
            double[] Line = { 3, 5, 7, 9, 11 };
            Assert.Equal(0, BasicArrayMath.RMSNoise(Line, true), 12);
            Assert.Equal(0, BasicArrayMath.PPNoise(Line, true), 12);
            Assert.Equal(8, BasicArrayMath.PPNoise(Line, false), 12);
        }

        [Fact]
        public void SavitzkyGolaySmoothingAndDerivatives()
        {
            // The coefficients are written into a caller-sized array whose length must match the
            // five-point window; a three-element array is rejected in the next fact.
            double[] Coefficients = new double[5];
            Assert.True(BasicArrayMath.CalculateSGCoefficients(5, 2, 0, ref Coefficients));
            Near(new double[] { -3 / 35.0, 12 / 35.0, 17 / 35.0, 12 / 35.0, -3 / 35.0 }, Coefficients, 1e-12);
            // With a first derivative and one-point segments the result is the five-point slope
            // filter, -2 to 2 over 10.
            Assert.True(BasicArrayMath.CalculateSGNorrisCoefficients(5, 2, 1, 1, 0, out Coefficients));
            Near(new double[] { -0.2, -0.1, 0, 0.1, 0.2 }, Coefficients, 1e-12);

            // a quadratic is kept by a cubic smooth, edges included
            double[] Quadratic = new double[15];
            double[] Expected = new double[15];
            // Values on a parabola; Expected keeps a copy because Smooth overwrites Quadratic in
            // place.
            for (int i = 0; i < 15; i++)
            {
                Quadratic[i] = 2 + 0.5 * i - 0.1 * i * i;
                Expected[i] = Quadratic[i];
            }
            Assert.True(BasicArrayMath.Smooth(Quadratic, 7));
            Near(Expected, Quadratic, 1e-9);

            // d/dx of x^2 sampled every 0.5 is 2x away from the first and last point
            double[] Square = new double[12];
            // Samples of x² at x = 0.5*i, so the expected derivative at point i is 2*0.5*i.
            for (int i = 0; i < 12; i++)
            {
                Square[i] = (0.5 * i) * (0.5 * i);
            }
            // First derivative, five points, quadratic fit, spacing 0.5; the first and last points
            // are left out of the check.
            Assert.True(BasicArrayMath.Derivative(Square, 1, 5, 2, 0.5));
            for (int i = 1; i < 11; i++)
            {
                Assert.Equal(2 * 0.5 * i, Square[i], 9);
            }

            double[] Noisy = { 0, 3, 0, 3, 0, 3 };
            // Interior points become the mean of three neighbours, e.g. index 1 is (0+3+0)/3 = 1;
            // the end points 0 and 5 keep their values.
            Assert.True(BasicArrayMath.RawSmooth(Noisy, new double[] { 1 / 3.0, 1 / 3.0, 1 / 3.0 }, 0, 1));
            Near(new double[] { 0, 1, 2, 1, 2, 3 }, Noisy, 1e-12);

            double[] Short = { 1, 2, 3 };
            // Three points cannot hold a five-point window.
            Assert.False(BasicArrayMath.Smooth(Short, 5));
            double[] ShortRamp = { 1, 2, 4 };
            // A failing derivative must leave its input untouched.
            Assert.False(BasicArrayMath.Derivative(ShortRamp, 1, 5, 2, 1.0));
            Assert.Equal(new double[] { 1, 2, 4 }, ShortRamp);
            // An order of 4 cannot be fitted through a three-point window.
            Assert.False(BasicArrayMath.Smooth(new double[20], 3, 4));
        }

        [Fact]
        public void SavitzkyGolay_RulesOnWidthOrderAndGaps()
        {
            // Too short for the five-point window requested next.
            double[] Coefficients = new double[3];
            Assert.False(BasicArrayMath.CalculateSGCoefficients(5, 2, 0, ref Coefficients));
            Coefficients = new double[5];
            // A third derivative is above the quadratic order, and an order of 7 is above the
            // five-point width; both are rejected.
            Assert.False(BasicArrayMath.CalculateSGCoefficients(5, 2, 3, ref Coefficients));
            Assert.False(BasicArrayMath.CalculateSGCoefficients(5, 7, 0, ref Coefficients));
            // This differs from the accepted five-point call in the previous fact in its third and
            // fourth arguments (0 and 2), and rejection is expected.
            Assert.False(BasicArrayMath.CalculateSGNorrisCoefficients(5, 2, 0, 2, 0, out Coefficients));

            // segments of three averaged, the even gap of two opened to three: the slope of a line is 1
            Assert.True(BasicArrayMath.CalculateSGNorrisCoefficients(3, 2, 1, 3, 2, out Coefficients));
            // Nine coefficients: a three-point segment, the three-point gap and another
            // three-point segment.
            Assert.Equal(9, Coefficients.Length);
            double[] Line = new double[20];
            for (int i = 0; i < 20; i++)
            {
                Line[i] = i;
            }
            // Only indices 4 to 15 are checked, away from both ends where the nine-point filter
            // does not fit.
            Assert.True(BasicArrayMath.Derivative(Line, 1, 3, 2, 3, 2, 1.0));
            for (int i = 4; i < 16; i++)
            {
                Assert.Equal(1, Line[i], 12);
            }

            // a NaN is filled from its neighbours before smoothing
            double[] Gap = { 1, 1, 1, double.NaN, 1, 1, 1 };
            Assert.True(BasicArrayMath.Smooth(Gap, 5, 2));
            Near(new double[] { 1, 1, 1, 1, 1, 1, 1 }, Gap, 1e-12);
        }

        [Fact]
        public void DotProductAndScaleFactor()
        {
            Assert.True(BasicArrayMath.DotProduct(new double[] { 1, 2, 3 }, new double[] { 4, 5, 6 }, out double Dot));
            Assert.Equal(32, Dot);
            // Indices 2 down to 1 of the first array are taken in order as 2 and 3, and indices 1
            // to 2 of the second are 4 and 5: 2*4 + 3*5 = 23.
            Assert.True(BasicArrayMath.DotProduct(new double[] { 1, 2, 3 }, 2, 1, new double[] { 0, 4, 5 }, 1, 2, out Dot));
            Assert.Equal(23, Dot);

            LinearInterpolations Interpolations = new LinearInterpolations();
            // This LinearInterpolate overload with two ranges returns the same dot product:
            // indices 3 to 5 hold 4, 5, 6, giving 32.
            Assert.True(Interpolations.LinearInterpolate(new double[] { 1, 2, 3 }, 0, 2, new double[] { 0, 0, 0, 4, 5, 6 }, 3, 5, out Dot));
            Assert.Equal(32, Dot);

            // Sample is 2.5 times Reference plus an offset of 3; the default ScaleFactor is
            // expected to return 2.5, so the offset does not change it.
            double[] Reference = { 1, 4, 2, 8, 5 };
            double[] Sample = new double[5];
            for (int i = 0; i < 5; i++)
            {
                Sample[i] = 2.5 * Reference[i] + 3;
            }
            Assert.True(BasicArrayMath.ScaleFactor(0, 4, Sample, 0, 4, Reference, out double Factor));
            Assert.Equal(2.5, Factor, 12);

            // Ranges of two values against one fail, and so does a range reaching index 1 of a
            // one-element array.
            Assert.False(BasicArrayMath.DotProduct(new double[] { 1, 2 }, 0, 1, new double[] { 1, 2 }, 0, 0, out Dot));
            Assert.False(Interpolations.LinearInterpolate(new double[] { 1, 2 }, 0, 1, new double[] { 1 }, 0, 1, out Dot));
            Assert.False(BasicArrayMath.ScaleFactor(0, 4, Sample, 0, 3, Reference, out Factor));
        }

        [Fact]
        public void ScaleFactor_Options()
        {
            double[] Reference = { 1, 4, 2, 8, 5 };
            double[] Sample = new double[5];
            for (int i = 0; i < 5; i++)
            {
                Sample[i] = 2.5 * Reference[i] + 3;
            }

            // uncentred: the offset leaks into the factor; differences: it cancels
            Assert.True(BasicArrayMath.ScaleFactor(0, 4, Sample, 0, 4, Reference, 1, out double Factor));
            // Worked number: Reference sums to 20 and its squares to 110, so the sum of products
            // over the sum of squares is 2.5 + 3*20/110.
            Assert.Equal(2.5 + 3 * 20 / 110.0, Factor, 12);
            Assert.True(BasicArrayMath.ScaleFactor(0, 4, Sample, 0, 4, Reference, 2, out Factor));
            Assert.Equal(2.5, Factor, 12);
        }

        [Fact]
        public void ClippingAndNormalising()
        {
            // Assert.Equal on double arrays compares with double.Equals, which treats NaN as equal
            // to NaN, so NaN entries can be expected.
            double[] Data = { 1, 5, 2, 7 };
            // With true, values above 4 become NaN and ClipNeeded reports that something changed.
            Assert.True(BasicArrayMath.ClipArray(Data, 4, true, out bool ClipNeeded));
            Assert.True(ClipNeeded);
            Assert.Equal(new double[] { 1, double.NaN, 2, double.NaN }, Data);
            Data = new double[] { 1, 5, 2, 7 };
            // With false the limit works from below: 1 is under 2 and becomes NaN, while 2 itself
            // stays.
            Assert.True(BasicArrayMath.ClipArray(Data, 2, false, out ClipNeeded));
            Assert.Equal(new double[] { double.NaN, 5, 2, 7 }, Data);
            // Only indices 1 to 2 (the values 5 and 2) are checked against the lower limit 2, and
            // neither is below it.
            Assert.True(BasicArrayMath.ClipArray(Data, 1, 2, 2, false, out ClipNeeded));
            Assert.False(ClipNeeded);

            double[] Spectrum = { 1, 3, 5 };
            // Min 1 maps to 0 and max 5 to 1, so 3 lands halfway.
            Assert.True(BasicArrayMath.Normalize(Spectrum, 1, 0, true));
            Near(new double[] { 0, 0.5, 1 }, Spectrum, 1e-12);

            // Index 4 is past the end of the four values.
            Assert.False(BasicArrayMath.ClipArray(Data, 0, 4, 1, true, out ClipNeeded));
            Assert.False(BasicArrayMath.Normalize(null, 1, 0, true));
        }

        [Fact]
        public void Normalize_PeaksDownAndOpenLowValue()
        {
            double[] Down = { 1, 3, 5 };
            // false flips the scale: the largest value goes to 0 and the smallest to 1.
            Assert.True(BasicArrayMath.Normalize(Down, 1, 0, false));
            Near(new double[] { 1, 0.5, 0 }, Down, 1e-12);

            double[] Positive = { 1, 3, 5 };
            // With NaN as the low value, positive data is only divided by its maximum: 1/5, 3/5,
            // 5/5.
            Assert.True(BasicArrayMath.Normalize(Positive, 1, double.NaN, true));
            Near(new double[] { 0.2, 0.6, 1 }, Positive, 1e-12);

            double[] Negative = { -5, -3, -1 };
            // Negative data with the same NaN low value is still spread from 0 to 1, as min-max
            // scaling would do.
            Assert.True(BasicArrayMath.Normalize(Negative, 1, double.NaN, true));
            Near(new double[] { 0, 0.5, 1 }, Negative, 1e-12);

            double[] Flat = { 2, 2 };
            // Constant input has no spread; every value is expected to become the high value 3.
            Assert.True(BasicArrayMath.Normalize(Flat, 3, 0, true));
            Assert.Equal(new double[] { 3, 3 }, Flat);
        }

        [Fact]
        public void LogarithmsAndDeltaAbsorbance()
        {
            // Log10 and Pow10 replace each element in place; values without a finite result (log
            // of 0, of a negative or of NaN, and 10 to infinity) are expected as NaN, not as
            // infinity.
            double[] Values = { 100, 0, -1, double.NaN };
            Assert.True(BasicArrayMath.Log10(ref Values));
            Assert.Equal(new double[] { 2, double.NaN, double.NaN, double.NaN }, Values);
            Values = new double[] { 2, double.PositiveInfinity };
            Assert.True(BasicArrayMath.Pow10(ref Values));
            Assert.Equal(new double[] { 100, double.NaN }, Values);

            double[] Sample = { 1, 0, -2, 5 };
            // Each sample is combined with the reference at the same index; the four expected
            // values pin the cases of equal inputs, a zero sample, a negative sample and a zero
            // reference.
            Assert.True(BasicArrayMath.DeltaAbsorbance(ref Sample, new double[] { 1, 2, 1, 0 }));
            Near(new double[] { -Math.Log(2), 0, 10000, -Math.Log(1 + 1e10) }, Sample, 1e-12);

            // A one-element reference does not match the four samples.
            Assert.False(BasicArrayMath.DeltaAbsorbance(ref Sample, new double[] { 1 }));
        }
    }
}
