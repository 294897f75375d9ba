/*
 * Checks single-value and whole-array spectral unit conversions (absorbance, transmittance in
 * percent, Kubelka-Munk and the PAS pair) and the number helpers in BasicMathTools, using xUnit
 * facts with hand-worked numbers. The array conversions change the passed array in place, so
 * chaining them forms round trips whose end result must match the start. Further facts pin edge
 * rules: finite limits at zero transmittance, sign handling above 100 %T, and how the special NaN
 * marker from the tools class and ordinary NaN are treated by the comparisons.
 */
using System;
using NorleriaUtilities;
using Xunit;
using static BasicMathOperations.Tests.Assertions;

namespace BasicMathOperations.Tests
{
    public class ConversionAndToolsTests
    {
        [Fact]
        public void SpectralUnitConversions()
        {
            // Transmittance is in percent: absorbance 1 gives 100*10^-1 = 10, and 10 %T converts
            // back to 1.
            Assert.Equal(10, ValueConversions.FromAbsorbanceToTransmittance(1), 12);
            Assert.Equal(1, ValueConversions.FromTransmittanceToAbsorbance(10), 12);
            // 50 %T is a reflectance of 0.5, and (1-0.5)²/(2*0.5) = 0.25.
            Assert.Equal(0.25, ValueConversions.FromTransmittanceToKubelkaMunk(50), 12);
            Assert.Equal(50, ValueConversions.FromKubelkaMunkToTransmittance(0.25), 12);
            // Single-value PAS conversions are expected to give NaN, while the array versions
            // below round-trip.
            Assert.True(double.IsNaN(ValueConversions.FromPASToTransmittance(50)));
            Assert.True(double.IsNaN(ValueConversions.FromTransmittanceToPAS(50)));

            // Spectrum is converted in place by every call, each step starting from the previous
            // result; e.g. 10 %T is 0.1, and 0.9²/0.2 gives the second Kubelka-Munk value.
            double[] Spectrum = { 0, 1, 2 };
            Assert.True(ArrayConversions.FromAbsorbanceToTransmittance(Spectrum));
            Near(new double[] { 100, 10, 1 }, Spectrum, 1e-12);
            Assert.True(ArrayConversions.FromTransmittanceToKubelkaMunk(Spectrum));
            Near(new double[] { 0, 0.81 / 0.2, 0.99 * 0.99 / 0.02 }, Spectrum, 1e-9);
            Assert.True(ArrayConversions.FromKubelkaMunkToTransmittance(Spectrum));
            Assert.True(ArrayConversions.FromTransmittanceToAbsorbance(Spectrum));
            Near(new double[] { 0, 1, 2 }, Spectrum, 1e-9);
            Assert.True(ArrayConversions.FromPASToTransmittance(Spectrum));
            Assert.True(ArrayConversions.FromTransmittanceToPAS(Spectrum));
            Near(new double[] { 0, 1, 2 }, Spectrum, 1e-9);

            Assert.False(ArrayConversions.FromAbsorbanceToTransmittance(null));
            Assert.True(double.IsNaN(ValueConversions.FromAbsorbanceToTransmittance(double.NaN)));
        }

        [Fact]
        public void Conversions_LimitsAndSigns()
        {
            // Absorbance 7 yields the same 0.0001 %T as absorbance 6, and 0 %T gives absorbance 6
            // and Kubelka-Munk 5000: extreme inputs end at finite values, not infinity.
            Assert.Equal(0.0001, ValueConversions.FromAbsorbanceToTransmittance(7));
            Assert.Equal(6, ValueConversions.FromTransmittanceToAbsorbance(0));
            Assert.Equal(5000, ValueConversions.FromTransmittanceToKubelkaMunk(0));

            // above 100 %T the Kubelka-Munk value turns negative and converts back
            Assert.Equal(-0.25, ValueConversions.FromTransmittanceToKubelkaMunk(200), 12);
            Assert.Equal(200, ValueConversions.FromKubelkaMunkToTransmittance(-0.25), 12);

            // The special NaN marker must come out as an ordinary NaN.
            double OmnicNaN = BasicMathTools.GetOmnicNaNDouble();
            Assert.True(double.IsNaN(ValueConversions.FromTransmittanceToAbsorbance(OmnicNaN)));
            Assert.True(double.IsNaN(ValueConversions.FromKubelkaMunkToTransmittance(OmnicNaN)));
        }

        [Fact]
        public void NumberTools()
        {
            // Default Compare absorbs rounding such as 0.1 + 0.2 but not a difference of 0.001 on
            // 1; a third argument of 0.01 widens the tolerance.
            Assert.True(BasicMathTools.Compare(0.1 + 0.2, 0.3));
            Assert.False(BasicMathTools.Compare(1.0, 1.001));
            Assert.True(BasicMathTools.Compare(1.0, 1.001, 0.01));
            // Absolute tolerance: a difference of 0.4 is within 0.5, 0.6 is not.
            Assert.True(BasicMathTools.CompareAbsoluteDiff(100, 100.4, 0.5));
            Assert.False(BasicMathTools.CompareAbsoluteDiff(100, 100.6, 0.5));

            // The relative position is (2.5 - 2) / (4 - 2) = 0.25, nearer the first bound.
            Assert.Equal(BasicMathTools.CompareValues.ClosestToFirst, BasicMathTools.Compare(2.5, 2, 4, out double Relative));
            Assert.Equal(0.25, Relative, 12);

            Assert.True(BasicMathTools.IsNaN(BasicMathTools.GetOmnicNaNDouble()));
            Assert.True(BasicMathTools.IsNaN(BasicMathTools.GetOmnicNaNSingle()));
            // Infinity counts as NaN for IsNaN.
            Assert.True(BasicMathTools.IsNaN(double.PositiveInfinity));
            Assert.False(BasicMathTools.IsNaN(1.5));
            Assert.True(BasicMathTools.IsNanOrInfinity(double.NegativeInfinity));
            Assert.False(BasicMathTools.IsNanOrInfinity(0));
            Assert.True(BasicMathTools.IsZero(0));
            // Without a tolerance IsZero is expected to reject even 1e-300.
            Assert.False(BasicMathTools.IsZero(1e-300));
            Assert.True(BasicMathTools.IsZero(1e-7, 1e-6));
            Assert.True(BasicMathTools.IsOdd(7));
            // IsOdd has long and ushort overloads as well as int.
            Assert.False(BasicMathTools.IsOdd((long)-4));
            Assert.True(BasicMathTools.IsOdd((ushort)3));

            // 7.5 is three times 2 plus 1.5.
            Assert.Equal(1.5f, BasicMathTools.Remainder(7.5f, 2f), 5);
            Assert.Equal(1.5, BasicMathTools.Remainder(7.5, 2.0), 12);

            int Low = 5;
            int High = 2;
            BasicMathTools.OrderValues(ref Low, ref High);
            Assert.Equal((2, 5), (Low, High));
            // ModF splits into fraction and integer part; 5e9 is beyond the int range yet splits
            // exactly.
            Assert.Equal(0.75, BasicMathTools.ModF(3.75, out double IntegerPart), 12);
            Assert.Equal(3, IntegerPart);
            Assert.Equal(0.25, BasicMathTools.ModF(5e9 + 0.25, out IntegerPart));
            Assert.Equal(5e9, IntegerPart);
            // The points (1,3) and (3,7) give slope 4/2 = 2 and intercept 3 - 2*1 = 1.
            BasicMathTools.SlopeIntercept(1, 3, 3, 7, out double Slope, out double Intercept);
            Assert.Equal((2.0, 1.0), (Slope, Intercept));
            Assert.True(BasicMathTools.IsNumeric("1.5e3"));
            Assert.False(BasicMathTools.IsNumeric("abc"));

            // Omnic counts seconds from 1900 and hundredths in the extended time
            Assert.Equal(new DateTime(1970, 1, 2, 0, 0, 0, 500), BasicMathTools.OmnicTimeToDateTime(2209075200 + 86400, 50));
        }

        [Fact]
        public void Compare_NaNRulesAndPlacement()
        {
            double OmnicNaN = BasicMathTools.GetOmnicNaNDouble();
            // The special marker and double.NaN compare as equal, and a tolerance does not change
            // NaN equalling NaN; with absolute difference or IsZero, NaN is never within range.
            Assert.True(BasicMathTools.Compare(OmnicNaN, double.NaN));
            Assert.False(BasicMathTools.Compare(OmnicNaN, 1));
            Assert.True(BasicMathTools.Compare(double.NaN, double.NaN, 0.1));
            Assert.False(BasicMathTools.CompareAbsoluteDiff(double.NaN, 1, 10));
            Assert.False(BasicMathTools.IsZero(double.NaN, 1));

            // A NaN value cannot be placed between bounds.
            Assert.Equal(BasicMathTools.CompareValues.InvalidValues, BasicMathTools.Compare(OmnicNaN, 1, 2, out double Relative));
            // 2.00001 is within Compare's tolerance of the first bound, 4 matches the second, and
            // 5 lies outside 2 to 4.
            Assert.Equal(BasicMathTools.CompareValues.SameAsFirst, BasicMathTools.Compare(2.00001, 2, 4, out Relative));
            Assert.Equal(BasicMathTools.CompareValues.SameAsSecond, BasicMathTools.Compare(4, 2, 4, out Relative));
            Assert.Equal(BasicMathTools.CompareValues.NotBetweenValues, BasicMathTools.Compare(5, 2, 4, out Relative));
            // The bounds may be given high first: the position is measured from the first bound,
            // (3-4)/(2-4) = 0.5.
            Assert.Equal(BasicMathTools.CompareValues.MidPoint, BasicMathTools.Compare(3, 4, 2, out Relative));
            Assert.Equal(0.5, Relative, 12);
            // (2.5 - 4)/(2 - 4) = 0.75, past halfway, so it is nearest the second bound 2.
            Assert.Equal(BasicMathTools.CompareValues.ClosestToSecond, BasicMathTools.Compare(2.5, 4, 2, out Relative));
            Assert.Equal(0.75, Relative, 12);
        }
    }
}
